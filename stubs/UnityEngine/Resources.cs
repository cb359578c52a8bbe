// Stand-in for UnityEngine.Resources: assets read from the folder "Resources" beside the running program.
// Text files give TextAssets, images blank Sprite/Texture2D placeholders, .json files ScriptableObject assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly string[] s_textExtensions = { ".json", ".txt", ".bytes", ".csv", ".xml" };
		static readonly string[] s_imageExtensions = { ".png", ".jpg", ".jpeg", ".psd", ".tga", ".tif", ".tiff", ".gif", ".bmp", ".exr" };
		static readonly Dictionary<(string, Type), Object> s_loaded = new Dictionary<(string, Type), Object>();

		static string root
		{
			get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		/// <summary>The asset at path (relative to Resources, without extension) as type, or null if there is none.</summary>
		public static Object Load(string path, Type type)
		{
			string directory = Path.Combine(root, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(directory))
				return null;
			string name = Path.GetFileName(path);
			return Directory.GetFiles(directory)
				.Where(f => Path.GetFileNameWithoutExtension(f) == name)
				.Select(f => LoadFile(f, type))
				.FirstOrDefault(asset => asset != null);
		}

		/// <summary>Every asset of type T in the folder and its subfolders.</summary>
		public static T[] LoadAll<T>(string path) where T : Object
		{
			string directory = Path.Combine(root, path);
			if (!Directory.Exists(directory))
				return new T[0];
			return Directory.GetFiles(directory, "*", SearchOption.AllDirectories)
				.OrderBy(f => f, StringComparer.Ordinal)
				.Select(f => LoadFile(f, typeof(T)))
				.OfType<T>()
				.ToArray();
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation { done = true };
		}

		/// <summary>The file as an asset of the type (the same object each time), or null if it can't be one.</summary>
		static Object LoadFile(string file, Type type)
		{
			if (s_loaded.TryGetValue((file, type), out Object loaded))
				return loaded;
			string extension = Path.GetExtension(file).ToLowerInvariant();
			Object asset = null;
			if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract && extension == ".json")
			{
				var instance = (ScriptableObject)Activator.CreateInstance(type, true);
				JsonConvert.PopulateObject(File.ReadAllText(file), instance, new JsonSerializerSettings { Converters = { new AssetPathConverter() } });
				instance.name = Path.GetFileNameWithoutExtension(file);
				ScriptableObject.Register(instance);
				asset = instance;
			}
			else if (s_textExtensions.Contains(extension) && type.IsAssignableFrom(typeof(TextAsset)))
			{
				asset = new TextAsset(File.ReadAllBytes(file));
			}
			else if (s_imageExtensions.Contains(extension))
			{
				var texture = new Texture2D(1, 1);
				if (type.IsAssignableFrom(typeof(Texture2D)))
					asset = texture;
				else if (type.IsAssignableFrom(typeof(Sprite)))
					asset = Sprite.Create(texture, new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));
			}
			if (asset == null)
				return null;
			asset.name = Path.GetFileNameWithoutExtension(file);
			s_loaded[(file, type)] = asset;
			return asset;
		}

		internal static void Reset()
		{
			s_loaded.Clear();
		}
	}
}
