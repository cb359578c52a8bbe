// Stand-in for UnityEngine.Canvas: the root of a UI tree. A screen-space canvas covers the virtual screen: overlay
// in screen pixels, or at planeDistance in front of its worldCamera, scaled so one unit is one pixel there.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
		public Camera worldCamera;
		public float planeDistance = 100f;
		public int sortingOrder;

		/// <summary>A nested canvas sits inside another canvas's tree.</summary>
		public bool isRootCanvas
		{
			get { return transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null; }
		}

		/// <summary>The screen area the canvas covers, in pixels.</summary>
		public Rect pixelRect
		{
			get
			{
				if (renderMode == RenderMode.ScreenSpaceCamera && worldCamera != null)
					return worldCamera.pixelRect;
				return new Rect(0f, 0f, Screen.width, Screen.height);
			}
		}

		/// <summary>
		/// Lays out every active canvas now: places the screen-space root canvases on the screen, then asks the
		/// layout elements to measure (children first) and the layout groups to place their children (parents
		/// first), horizontally then vertically. Also run each frame before rendering.
		/// </summary>
		public static void ForceUpdateCanvases()
		{
			foreach (Canvas canvas in FindObjectsOfType<Canvas>())
			{
				if (!canvas.enabled || !canvas.isRootCanvas)
					continue;
				canvas.PlaceOnScreen();
				var tree = new List<Transform>();
				Collect(canvas.transform, tree);
				for (int i = tree.Count - 1; i >= 0; i--)
					foreach (ILayoutElement e in Controllers<ILayoutElement>(tree[i]))
						e.CalculateLayoutInputHorizontal();
				foreach (Transform t in tree)
					foreach (ILayoutGroup g in Controllers<ILayoutGroup>(t))
						g.SetLayoutHorizontal();
				for (int i = tree.Count - 1; i >= 0; i--)
					foreach (ILayoutElement e in Controllers<ILayoutElement>(tree[i]))
						e.CalculateLayoutInputVertical();
				foreach (Transform t in tree)
					foreach (ILayoutGroup g in Controllers<ILayoutGroup>(t))
						g.SetLayoutVertical();
			}
		}

		// The active transforms of the tree, parents before children.
		static void Collect(Transform t, List<Transform> tree)
		{
			if (!t.gameObject.activeInHierarchy)
				return;
			tree.Add(t);
			foreach (Transform child in t)
				Collect(child, tree);
		}

		static List<T> Controllers<T>(Transform t)
		{
			var list = new List<T>();
			if (!Alive(t))
				return list;
			foreach (Component c in t.GetComponents<Component>())
				if (c is T controller && (!(c is Behaviour b) || b.isActiveAndEnabled))
					list.Add(controller);
			return list;
		}

		// Screen-space canvases take the size of the screen and stand where the screen's pixels are.
		void PlaceOnScreen()
		{
			if (renderMode == RenderMode.WorldSpace || !(transform is RectTransform rt))
				return;
			Rect screen = pixelRect;
			rt.anchorMin = rt.anchorMax = rt.pivot = new Vector2(0.5f, 0.5f);
			rt.sizeDelta = screen.size;
			Camera cam = renderMode == RenderMode.ScreenSpaceCamera ? worldCamera : null;
			if (cam == null)
			{
				rt.position = new Vector3(screen.center.x, screen.center.y, 0f);
				rt.rotation = Quaternion.identity;
				rt.localScale = Vector3.one;
				return;
			}
			float viewHeight = cam.orthographic ? 2f * cam.orthographicSize : 2f * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad) * planeDistance;
			float scale = viewHeight / screen.height;
			rt.position = cam.transform.position + cam.transform.forward * planeDistance;
			rt.rotation = cam.transform.rotation;
			rt.localScale = new Vector3(scale, scale, scale);
		}
	}
}
