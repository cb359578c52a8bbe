// Stand-in for UnityEngine.RectTransformUtility: screen points against RectTransforms, by plain ray/plane maths
// (cam null: an overlay canvas, where world units are screen pixels).
namespace UnityEngine
{
	public static class RectTransformUtility
	{
		/// <summary>The point in the rectangle's local space where the screen point's ray meets its plane.</summary>
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = Vector2.zero;
			Ray ray = cam == null
				? new Ray(new Vector3(screenPoint.x, screenPoint.y, -100f), Vector3.forward)
				: cam.ScreenPointToRay(screenPoint);
			Vector3 normal = rect.rotation * Vector3.back;
			float facing = Vector3.Dot(ray.direction, normal);
			if (Mathf.Abs(facing) < 1E-06f)
				return false;
			float distance = Vector3.Dot(rect.position - ray.origin, normal) / facing;
			if (distance < 0f)
				return false;
			localPoint = rect.InverseTransformPoint(ray.GetPoint(distance));
			return true;
		}

		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
		{
			Vector2 local;
			return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local) && rect.rect.Contains(local);
		}
	}
}
