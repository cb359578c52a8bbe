/*
 * On every LateUpdate, sets the sibling order of this transform's direct children from their local
 * z, largest first. Transport icons are pinned at -2. Ghost-view children use their z minus 1,
 * capped at -1.
 */
using GameViews.Globe;
using GameViews.Globe.Impl;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// GlobeViewUIOrderUpdater.cs
/// 
/// Responsible for semi-regularly positioning the city landmarks in the hierarchy to reflect how close the camera is to them.
/// </summary>
public class GlobeViewUIOrderUpdater : MonoBehaviour {
    private void LateUpdate() {
        IList<Transform> childXforms = new List<Transform>();

        // Children are copied out first, so the enumeration is finished before any sibling indices
        // change.
        foreach (Transform childXform in transform)
        {
            if (childXform != null)
            {
                childXforms.Add(childXform);
            }
        }
        childXforms = childXforms.OrderByDescending(child => {
            bool isPersistentDraw = child.GetComponent<GameViews.Globe.TransportIcon>();
            bool isMultiplayer = child.gameObject.GetComponentWhichImplements<GameViews.Globe.Impl.GhostView>();
            
            if (isPersistentDraw)
            {
                return -2.0f;
            }
            else if( isMultiplayer )
            {
                const float kMultiplayerOverheadZ = 1.0f;
                // For example, z 0.5 gives min(-1, -0.5) = -1, and z -3 gives -4.
                return Mathf.Min(-kMultiplayerOverheadZ, child.localPosition.z - kMultiplayerOverheadZ);
            }
            else
            {
                return child.localPosition.z;
            }
        }).ToList();

        // OrderByDescending is stable, so ties keep their previous relative order.
        for (int i = 0; i < childXforms.Count; i++)
        {
            Transform child = childXforms[i];
            child.SetSiblingIndex(i);
        }
    }
}
