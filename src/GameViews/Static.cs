using GameViews.Globe;
using Utils.Debug.Views;

namespace GameViews
{
    /// <summary>
    /// The scene's live views, looked up in the scene.
    /// </summary>
    public static class Static
    {
        public static IDebugViewController debugViewController => UnityEngine.Object.FindObjectOfType<DebugViewController>();

        public static IGlobeView globeView => UnityEngine.Object.FindObjectOfType<GlobeView>();
    }
}
