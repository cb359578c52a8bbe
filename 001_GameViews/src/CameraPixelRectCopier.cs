/*
 * Mirrors the source camera's aspect-controlled pixel rect onto this camera, once at start and
 * again before each render.
 */
using UnityEngine;

[RequireComponent (typeof(Camera))]
public class CameraPixelRectCopier : MonoBehaviour {
	public Camera sourceCamera;

	Camera _camera;
	
	void Awake () {
		_camera = GetComponent <Camera>();
	}

	void Start () {
		CopyPixelRect();
	}
	
	void OnPreRender () {
		CopyPixelRect();
	}

	void CopyPixelRect () {
		if (sourceCamera != null) {
			// The source camera must carry a CameraAspectRatioControl.
			Rect r = sourceCamera.GetComponent<CameraAspectRatioControl>().pixelRect;
			if (_camera.pixelRect != r) {
				_camera.pixelRect = r;
			}
		}
	}
}
