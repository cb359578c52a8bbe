using System.Collections.Generic;
using UnityEngine;

namespace Game.UserInput
{
    /// <summary>
    /// Turns the mouse into the Constants events: a move, a press of any button, the release of the
    /// left button, and a click (a release near where it was pressed), two clicks in quick
    /// succession also making a double click. Sends the back and enter keys to the shown views.
    /// </summary>
    public class UserInput : MonoBehaviour
    {
        public float maxClickMovement = 10f;
        public float doubleClickTime = 0.3f;

        Vector2 _lastPosition;
        Vector2 _pressPosition;
        float _lastClickTime = float.MinValue;

        void Update()
        {
            // The back and enter keys go to the shown views that take them (SettingsView, DepartureView, MarketAndLuggageView).
            string keyMessage = UnityEngine.Input.GetKeyDown(KeyCode.Escape) ? "PressBackKey" : UnityEngine.Input.GetKeyDown(KeyCode.Return) ? "PressEnterKey" : null;
            if (keyMessage != null)
                foreach (GameViews.ShowHideViewBase view in System.Array.FindAll(FindObjectsOfType<GameViews.ShowHideViewBase>(), v => v.isShown))
                    view.SendMessage(keyMessage, SendMessageOptions.DontRequireReceiver);

            Vector2 position = UnityEngine.Input.mousePosition;
            var data = new Dictionary<string, object> { { "isUI", Utils.Input.IsMouseOverUI() }, { "screenPos", position } };

            if (position != _lastPosition)
            {
                _lastPosition = position;
                DynamicEvent.Raise(Constants.kEvent_UserMovedMouse, data);
            }

            if (UnityEngine.Input.GetMouseButtonDown(0) || UnityEngine.Input.GetMouseButtonDown(1) || UnityEngine.Input.GetMouseButtonDown(2))
            {
                _pressPosition = position;
                DynamicEvent.Raise(Constants.kEvent_UserAnyHeldMouse_Begin, data);
            }

            if (UnityEngine.Input.GetMouseButtonUp(0))
            {
                DynamicEvent.Raise(Constants.kEvent_UserHeldMouse_End, data);

                // A release far from the press is a drag, not a click.
                if ((position - _pressPosition).magnitude <= maxClickMovement)
                {
                    DynamicEvent.Raise(Constants.kEvent_UserClickedMouse, data);

                    bool isDoubleClick = UnityEngine.Time.unscaledTime - _lastClickTime <= doubleClickTime;
                    _lastClickTime = isDoubleClick ? float.MinValue : UnityEngine.Time.unscaledTime;
                    if (isDoubleClick)
                    {
                        DynamicEvent.Raise(Constants.kEvent_UserDoubleClickedMouse, data);
                    }
                }
            }
        }
    }
}
