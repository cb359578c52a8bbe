/*
 * Gathers every scene component implementing IDebugView during Awake, keyed by lowercased view
 * name, and lets callers show one view at a time. In non-debug builds it destroys those views and
 * its own game object instead. ShowDebugView hides the current view before showing the requested
 * one, so _currentShownView holds at most one view, and isShown and currentShownViewName both read
 * it.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using static Utils;
using static Utils.Debug.Views;
using Debug = UnityEngine.Debug;
using GameObject = UnityEngine.GameObject;

/// <summary>
/// Base script for scene-wide debug UI.
/// Attach it to empty game object in your scene if you need debug UI during play mode.
/// It will cache all available DebugViews in its Awake().
/// </summary>
public class DebugViewController : UnityEngine.MonoBehaviour, IDebugViewController {
    public bool isShown {
        get {
            return _currentShownView != null;
        }
    }

    public string currentShownViewName {
        get {
            return _currentShownView != null ? _currentShownView.viewName : null;
        }
    }

    public ICollection<string> availableViewNames {
        get {
            return _availableViews.Values.Select(debugView => debugView.viewName).ToList();
        }
    }

    public void ShowDebugView(string viewName) {
        // Lookup ignores case because Awake stores keys lowercased, so "Stats" and "STATS" both
        // match the key "stats".
        string lowercaseViewName = viewName.ToLower();
        if (_availableViews.ContainsKey(lowercaseViewName)) {
            Utils.Log("DebugViewController: Opening view (" + viewName + ")");

            // Hiding first keeps a single view shown; asking for the current view hides it, then
            // shows it again.
            HideDebugView();
            IDebugView requestedView = _availableViews[lowercaseViewName];
            requestedView.isShown = true;
            _currentShownView = requestedView;
        }
        else {
            Utils.Log("DebugViewController: Couldn't find requested view (" + viewName + ")");
        }
    }

    public void HideDebugView() {
        if (_currentShownView != null) {
            _currentShownView.isShown = false;
            _currentShownView = null;
        }
    }

    private IDebugView _currentShownView = null;
    private IDictionary<string, IDebugView> _availableViews = new Dictionary<string, IDebugView>();

    // Unity events
    private void Awake() {
        if (Debug.isDebugBuild) {
            foreach (IDebugView debugView in allDebugViews.Where(debugView => debugView != null)) {
                debugView.isShown = false;
                // Dictionary.Add throws ArgumentException when two views share a lowercased name.
                _availableViews.Add(debugView.viewName.ToLower(), debugView);
            }
        }
        else {
            // DebugViews are for developers, not generic users.
            foreach (IDebugView debugView in allDebugViews) {
                // Only views that are Unity objects can be destroyed; any others are skipped.
                var dv = debugView as UnityEngine.Object;
                if (dv != null) {
                    Destroy(dv);
                }
            }
            Destroy(gameObject);
        }
    }

    // Properties
    private IDebugView[] allDebugViews {
        get {
            // Rescans the scene on each access, and Awake reads it once in either branch.
            return GameObject.FindAllComponentsWhichImplement<IDebugView>();
        }
    }
}
