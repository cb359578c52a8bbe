// Stand-in for UnityEngine.TextureFormat: pixel formats (Texture2D keeps every format as RGBA floats).
namespace UnityEngine
{
	public enum TextureFormat
	{
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5
	}
}
