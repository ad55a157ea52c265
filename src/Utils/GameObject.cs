using System.Linq;

namespace Utils
{
    /// <summary>
    /// Scene-wide component lookups.
    /// </summary>
    public static class GameObject
    {
        /// <summary>
        /// Every component of the scene's active objects that implements T.
        /// </summary>
        public static T[] FindAllComponentsWhichImplement<T>() where T : class
        {
            return UnityEngine.Object.FindObjectsOfType<UnityEngine.Component>().OfType<T>().ToArray();
        }
    }
}
