// Stand-in for UnityEngine.Renderer: what would draw an object; keeps its material and sorting; nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material _material;

		public bool enabled = true;
		public Material sharedMaterial;
		public string sortingLayerName = "Default";
		public int sortingOrder;

		/// <summary>The renderer's own copy of the shared material, made on first use.</summary>
		public Material material
		{
			get
			{
				if (_material == null)
				{
					_material = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
					sharedMaterial = _material;
				}
				return _material;
			}
			set
			{
				_material = value;
				sharedMaterial = value;
			}
		}
	}
}
