// Stand-in for UnityEngine.Shader: a shader known by name; nothing is compiled or drawn.
namespace UnityEngine
{
	public class Shader : Object
	{
		/// <summary>The shader with the name (a placeholder, as no shader assets exist).</summary>
		public static Shader Find(string name)
		{
			var shader = new Shader();
			shader.name = name;
			return shader;
		}
	}
}
