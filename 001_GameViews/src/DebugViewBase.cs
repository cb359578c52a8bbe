using UnityEngine;

public abstract class DebugViewBase : MonoBehaviour, Utils.Debug.Views.IDebugView 
{
    #region IDebugView implementation
    /// <summary>
    /// Showing enables the view; OnGUI disables it once it has seen the view hidden, so OnGUI stops
    /// being called while the view is hidden.
    /// </summary>
    public bool isShown
    {
        get { return _isShown; }
        set { _isShown = value; if (value) enabled = true; }
    }

    public abstract string viewName { get; }
    #endregion IDebugView implementation
    
    #region Protected Interface
    protected virtual void OnViewAwake () {}
    protected virtual void OnViewShownValueChanged () {}
    protected virtual void OnViewGUI () {}
    protected virtual void OnViewDestroy () {}
    #endregion Protected Interface

    #region MonoBehaviour
    void Awake () 
    {
        // The view starts disabled unless it is already marked shown.
        enabled = _isShown;

        OnViewAwake ();
    }

    void OnDestroy () 
    {
        OnViewDestroy ();
    }

    void OnGUI () 
    {
        // Changes are detected here rather than in the setter, so OnViewShownValueChanged runs on
        // the next GUI call after isShown changes.
        if (isShown != _wasShown) 
        {
            OnViewShownValueChanged ();
            _wasShown = isShown;
            enabled = isShown;
        }
        if (isShown) 
        {
            OnViewGUI ();
        }
    }
    #endregion MonoBehaviour

    bool _wasShown = false;

    bool _isShown  = false;
}
