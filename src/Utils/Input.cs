/*
 * Gives false rather than failing when the scene has no current EventSystem.
 */
using UnityEngine.EventSystems;

namespace Utils
{
    /// <summary>
    /// Input helpers.
    /// </summary>
    public static class Input
    {
        public static bool IsMouseOverUI()
        {
            return EventSystem.current != null && EventSystem.current.IsPointerOverGameObject();
        }
    }
}
