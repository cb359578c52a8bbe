// Stand-in for UnityEngine.SphereCollider: a sphere centred at the transform (plus center), of radius scaled by lossyScale.x.
namespace UnityEngine
{
	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		public Vector3 center;

		/// <summary>Real ray/sphere intersection in world space; the near hit; a ray starting inside hits nothing.</summary>
		public override bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			Vector3 worldCenter = transform.TransformPoint(center);
			float worldRadius = radius * Mathf.Abs(transform.lossyScale.x);
			Vector3 toOrigin = ray.origin - worldCenter;
			float b = Vector3.Dot(toOrigin, ray.direction);
			float c = toOrigin.sqrMagnitude - worldRadius * worldRadius;
			float discriminant = b * b - c;
			if (!enabled || discriminant < 0f)
				return false;
			float root = Mathf.Sqrt(discriminant);
			float distance = -b - root;
			if (distance < 0f || distance > maxDistance)
				return false;
			Vector3 point = ray.GetPoint(distance);
			hitInfo.point = point;
			hitInfo.distance = distance;
			hitInfo.normal = (point - worldCenter).normalized;
			hitInfo.collider = this;
			return true;
		}
	}
}
