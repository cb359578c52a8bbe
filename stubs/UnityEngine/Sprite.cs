// Stand-in for UnityEngine.Sprite: a rectangle of a texture with a pivot; nothing is drawn.
namespace UnityEngine
{
	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		/// <summary>The pivot in pixels from the rect's bottom-left corner.</summary>
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; }

		/// <summary>Extent in world units around the pivot.</summary>
		public Bounds bounds
		{
			get
			{
				Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
				Vector3 center = new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit, 0f);
				return new Bounds(center, size);
			}
		}

		/// <summary>A sprite of the texture's rect; pivot is normalised (0..1) within the rect.</summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			return new Sprite
			{
				texture = texture,
				rect = rect,
				pivot = Vector2.Scale(pivot, rect.size),
				pixelsPerUnit = pixelsPerUnit
			};
		}
	}
}
