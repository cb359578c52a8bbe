// Stand-in for UnityEngine.RenderTexture: a render target; nothing is ever drawn into it.
namespace UnityEngine
{
	public class RenderTexture : Texture
	{
		/// <summary>The render target that ReadPixels reads (null: the screen).</summary>
		public static RenderTexture active { get; set; }

		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
		}

		public void Release()
		{
		}
	}
}
