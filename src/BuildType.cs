/// <summary>
/// The store a build is made for; VersionNumber appends a letter for it.
/// </summary>
public enum BuildType
{
    Standard,
    Steam,
    GoGGalaxy,
    AppStore
}
