/*
 * Each frame Update raises a move event when the mouse position has changed. It also turns
 * scroll-wheel deltas into a gesture: a begin event on the first non-zero frame, a scroll event
 * with the offset on every non-zero frame, and an end event on the first zero frame after that.
 * Every event says whether the pointer was over UI that frame.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.UserInput
{
    /// <summary>
    /// Raises the mouse's moves and scrolls as DynamicEvents each frame.
    /// </summary>
    public class MouseInputEvents : MonoBehaviour
    {
        private Vector2 _prevScreenPos;
        private bool _scrolling;
        private Vector2 _initialScrollScreenPos;

        private void Awake()
        {
            // Seeding from the current position stops the first Update from raising a move event
            // when the mouse has not moved.
            _prevScreenPos = UnityEngine.Input.mousePosition;
        }

        private void Update()
        {
            Vector2 screenPos = UnityEngine.Input.mousePosition;
            bool isUI = Utils.Input.IsMouseOverUI();
            if (screenPos != _prevScreenPos)
            {
                _prevScreenPos = screenPos;
                DynamicEvent.Raise(Constants.kEvent_UserMovedMouse, new Dictionary<string, object> { { "screenPos", screenPos }, { "isUI", isUI } });
            }

            float offset = UnityEngine.Input.mouseScrollDelta.y;
            if (offset != 0f)
            {
                if (!_scrolling)
                {
                    _scrolling = true;
                    // Taken only at the gesture's start, so begin, scroll and end events all
                    // report where scrolling began even if the mouse moves meanwhile.
                    _initialScrollScreenPos = screenPos;
                    DynamicEvent.Raise(Constants.kEvent_UserScrolledMouse_Begin, ScrollData(isUI));
                }
                var data = ScrollData(isUI);
                data["offset"] = offset;
                DynamicEvent.Raise(Constants.kEvent_UserScrolledMouse, data);
            }
            else if (_scrolling)
            {
                _scrolling = false;
                // So deltas 1, 1, 0 over three frames give begin and scroll, then scroll, then
                // end.
                DynamicEvent.Raise(Constants.kEvent_UserScrolledMouse_End, ScrollData(isUI));
            }
        }

        private Dictionary<string, object> ScrollData(bool isUI)
        {
            return new Dictionary<string, object> { { "initialScrollScreenPos", _initialScrollScreenPos }, { "isUI", isUI } };
        }
    }
}
