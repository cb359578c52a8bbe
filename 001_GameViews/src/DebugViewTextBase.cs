/*
 * Draws the subclass's debug text as one label covering the main camera's pixel area.
 */
using UnityEngine;

public abstract class DebugViewTextBase : DebugViewBase {
    protected abstract string debugText { get; }
    protected sealed override void OnViewGUI() {
        var camera = Camera.main;
        GUI.Label(new Rect(0, 0, camera.pixelWidth, camera.pixelHeight), debugText);
    }
}
