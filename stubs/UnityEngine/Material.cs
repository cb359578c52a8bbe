// Stand-in for UnityEngine.Material: keeps the shader property values set on it; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

		public Material()
		{
		}

		/// <summary>
		/// Only the shader's name is kept here; Unity's Material keeps the Shader itself and
		/// exposes it through its shader property.
		/// </summary>
		public Material(Shader shader)
		{
			name = shader.name;
		}

		public Material(Material source)
		{
			name = source.name;
			_properties = new Dictionary<string, object>(source._properties);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public void SetTexture(string propertyName, Texture value) { _properties[propertyName] = value; }
		public void SetVector(string propertyName, Vector4 value) { _properties[propertyName] = value; }
		public void SetFloat(string propertyName, float value) { _properties[propertyName] = value; }
		public void SetColor(string propertyName, Color value) { _properties[propertyName] = value; }

		public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName); }
		public Vector4 GetVector(string propertyName) { return Get<Vector4>(propertyName); }
		public float GetFloat(string propertyName) { return Get<float>(propertyName); }
		public Color GetColor(string propertyName) { return Get<Color>(propertyName); }

		T Get<T>(string propertyName)
		{
			object value;
			return _properties.TryGetValue(propertyName, out value) && value is T t ? t : default(T);
		}
	}
}
