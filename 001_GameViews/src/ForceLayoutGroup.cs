/*
 * Empty ILayoutGroup implementation: both layout passes leave the children untouched.
 */
using UnityEngine;
using UnityEngine.UI;

public class ForceLayoutGroup : MonoBehaviour, ILayoutGroup {

    public void SetLayoutHorizontal()
    {
    }

    public void SetLayoutVertical()
    {
    }
}
