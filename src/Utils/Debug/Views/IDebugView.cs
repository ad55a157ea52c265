namespace Utils.Debug.Views
{
    /// <summary>
    /// A debug view that a controller shows and hides by name.
    /// </summary>
    public interface IDebugView
    {
        string viewName { get; }
        bool isShown { get; set; }
    }
}
