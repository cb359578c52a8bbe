/*
 * Finds the UI object under the mouse by raycasting a pointer at the mouse position through the
 * current EventSystem; IsMouseOverUI only checks whether that lookup hit anything.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public static partial class Utils
{
    public static class Input
    {
        /// <summary>
        /// The topmost UI object under the mouse, or null.
        /// </summary>
        public static GameObject mouseTargetObject
        {
            get
            {
                EventSystem eventSystem = EventSystem.current;
                // With no current EventSystem there is nothing to raycast through, so the answer
                // is null.
                if (eventSystem == null)
                    return null;

                var pointer = new PointerEventData(eventSystem);
                pointer.position = UnityEngine.Input.mousePosition;
                var results = new List<RaycastResult>();
                eventSystem.RaycastAll(pointer, results);
                // An empty result list means the mouse is over no raycastable UI.
                return results.Count > 0 ? results[0].gameObject : null;
            }
        }

        public static bool IsMouseOverUI()
        {
            return mouseTargetObject != null;
        }
    }
}
