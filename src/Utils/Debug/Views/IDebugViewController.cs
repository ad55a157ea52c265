using System.Collections.Generic;

namespace Utils.Debug.Views
{
    /// <summary>
    /// Shows at most one of the scene's debug views at a time.
    /// </summary>
    public interface IDebugViewController
    {
        bool isShown { get; }
        string currentShownViewName { get; }
        ICollection<string> availableViewNames { get; }

        void ShowDebugView(string viewName);
        void HideDebugView();
    }
}
