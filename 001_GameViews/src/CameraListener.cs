/*
 * Rebroadcasts the lifecycle and render callbacks of the camera on the same object as events that
 * carry that camera, so other code can hook camera stages without adding its own component.
 */
using UnityEngine;


[RequireComponent (typeof (Camera))]
public sealed class CameraListener : MonoBehaviour, ICameraListener
{
    public event CameraListenerCallHandler   onEnableEvent;
    public event CameraListenerCallHandler   onDisableEvent;
    public event CameraListenerCallHandler   onUpdateEvent;
    public event CameraListenerCallHandler   onPreCullEvent;
    public event CameraListenerCallHandler   onPostCullEvent;
    public event CameraListenerCallHandler   onPostRenderEvent;

    Camera ICameraListener.camera {
        get { return GetComponent<Camera>(); }
    }

    #region MonoBehaviour
    void Awake()
    {
        // Cached here because the handlers below pass it on; Awake runs before the first OnEnable,
        // so even the enable event gets a set camera.
        _camera = GetComponent<Camera>();
    }

    void OnEnable()     
    { 
        if(onEnableEvent != null)
        {
            onEnableEvent(_camera);
        }
    }

    void OnDisable()        
    { 
        if(onDisableEvent != null)
        {
            onDisableEvent(_camera);
        }
    }

	/// <summary>
	/// Each handler does nothing when no one has subscribed.
	/// </summary>
	void Update()       { if(onUpdateEvent != null)     { onUpdateEvent(_camera); } }
	void OnPreCull()    { if(onPreCullEvent != null)    { onPreCullEvent(_camera); } }
	void OnPreRender()  { if(onPostCullEvent != null)   { onPostCullEvent(_camera); } }
	void OnPostRender() { if(onPostRenderEvent != null) { onPostRenderEvent(_camera); } }
    #endregion MonoBehaviour    

    private Camera           _camera;
}
