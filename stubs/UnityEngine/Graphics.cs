// Stand-in for UnityEngine.Graphics: nothing is rendered, so a blit only makes the destination the active render
// texture, as Unity leaves it.
namespace UnityEngine
{
	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest, Material mat)
		{
			RenderTexture.active = dest;
		}
	}
}
