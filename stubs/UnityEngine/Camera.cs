// Stand-in for UnityEngine.Camera: real perspective (or orthographic) projection from its Transform onto the
// virtual Screen; Render draws nothing but sends the camera messages to the scripts.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public RenderTexture targetTexture;
		/// <summary>The viewport as a fraction of the screen (0..1).</summary>
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		float? _aspect;

		/// <summary>The camera being rendered, set only while Render sends its messages.</summary>
		public static Camera current { get; private set; }

		/// <summary>The first enabled camera tagged "MainCamera", else the first enabled camera.</summary>
		public static Camera main
		{
			get
			{
				Camera[] cameras = allCameras;
				foreach (Camera c in cameras)
					if (c.gameObject.tag == "MainCamera")
						return c;
				return cameras.Length > 0 ? cameras[0] : null;
			}
		}

		/// <summary>The enabled cameras on active objects.</summary>
		public static Camera[] allCameras
		{
			get
			{
				var list = new List<Camera>();
				foreach (Camera c in FindObjectsOfType<Camera>())
					if (c.enabled)
						list.Add(c);
				return list.ToArray();
			}
		}

		/// <summary>The viewport in pixels of the screen (or of the target texture).</summary>
		public Rect pixelRect
		{
			get
			{
				float w = targetTexture != null ? targetTexture.width : Screen.width;
				float h = targetTexture != null ? targetTexture.height : Screen.height;
				return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h);
			}
			set
			{
				float w = targetTexture != null ? targetTexture.width : Screen.width;
				float h = targetTexture != null ? targetTexture.height : Screen.height;
				rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h);
			}
		}

		public int pixelWidth { get { return (int)pixelRect.width; } }
		public int pixelHeight { get { return (int)pixelRect.height; } }

		/// <summary>Width over height of the viewport, unless set.</summary>
		public float aspect
		{
			get { return _aspect ?? (pixelRect.height > 0f ? pixelRect.width / pixelRect.height : 1f); }
			set { _aspect = value; }
		}

		// Half the height of the view at distance z in front of the camera.
		float HalfHeightAt(float z)
		{
			return orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;
		}

		/// <summary>Viewport x, y (0..1 across the view) and z = distance in front of the camera.</summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfHeight = HalfHeightAt(local.z);
			return new Vector3(
				local.x / (halfHeight * aspect) * 0.5f + 0.5f,
				local.y / halfHeight * 0.5f + 0.5f,
				local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float halfHeight = HalfHeightAt(position.z);
			Vector3 local = new Vector3(
				(position.x - 0.5f) * 2f * halfHeight * aspect,
				(position.y - 0.5f) * 2f * halfHeight,
				position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
		}

		/// <summary>Screen pixels x, y and z = distance in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return ViewportToScreenPoint(WorldToViewportPoint(position));
		}

		/// <summary>The world point at screen x, y and z in front of the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewportPoint(position));
		}

		/// <summary>The ray from the near plane through the screen point.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 viewport = ScreenToViewportPoint(position);
			Vector3 near = ViewportToWorldPoint(new Vector3(viewport.x, viewport.y, nearClipPlane));
			Vector3 direction = orthographic ? transform.forward : near - transform.position;
			return new Ray(near, direction);
		}

		/// <summary>
		/// Renders nothing; sends OnPreCull, OnPreRender, OnWillRenderObject (to the scripts on every
		/// enabled renderer's object) and OnPostRender, with current set to this camera.
		/// </summary>
		public void Render()
		{
			Camera previous = current;
			current = this;
			try
			{
				SendToScripts(gameObject, "OnPreCull");
				SendToScripts(gameObject, "OnPreRender");
				foreach (Renderer r in FindObjectsOfType<Renderer>())
					if (r.enabled && Alive(r))
						SendToScripts(r.gameObject, "OnWillRenderObject");
				SendToScripts(gameObject, "OnPostRender");
			}
			finally
			{
				current = previous;
			}
		}

		/// <summary>Lays out the canvases, then renders every enabled camera once; EngineLoop calls it each frame after LateUpdate.</summary>
		public static void RenderAll()
		{
			Canvas.ForceUpdateCanvases();
			foreach (Camera c in allCameras)
				if (Alive(c) && c.isActiveAndEnabled)
					c.Render();
		}

		static void SendToScripts(GameObject go, string message)
		{
			if (!Alive(go))
				return;
			foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
				if (Alive(b) && b.isActiveAndEnabled)
					Lifecycle.Send(b, message);
		}
	}
}
