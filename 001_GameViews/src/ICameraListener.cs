/*
 * Exposes a Camera with six lifecycle events, enable through post-render, each passing that camera
 * to a CameraListenerCallHandler delegate.
 */
using UnityEngine;

public interface ICameraListener
{
	event CameraListenerCallHandler onEnableEvent;
	event CameraListenerCallHandler onDisableEvent;
	event CameraListenerCallHandler onUpdateEvent;
	event CameraListenerCallHandler onPreCullEvent;
	event CameraListenerCallHandler onPostCullEvent;
	event CameraListenerCallHandler onPostRenderEvent;
	Camera camera { get; }
}

public delegate void CameraListenerCallHandler( Camera camera );
