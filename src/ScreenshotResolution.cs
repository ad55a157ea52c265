/// <summary>
/// A named screenshot size in pixels.
/// </summary>
[System.Serializable]
public class ScreenshotResolution
{
    public string name;
    public int width;
    public int height;

    public ScreenshotResolution(string name, int width, int height)
    {
        this.name = name;
        this.width = width;
        this.height = height;
    }
}
