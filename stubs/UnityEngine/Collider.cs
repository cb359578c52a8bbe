// Stand-in for UnityEngine.Collider: a shape that rays can hit.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;

		/// <summary>The nearest hit of the ray within maxDistance, if any.</summary>
		public virtual bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			return false;
		}
	}
}
