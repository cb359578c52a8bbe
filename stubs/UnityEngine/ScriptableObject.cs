// Stand-in for UnityEngine.ScriptableObject: a data object outside the scene, made with CreateInstance.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		/// <summary>Every ScriptableObject not yet destroyed.</summary>
		internal static readonly List<ScriptableObject> all = new List<ScriptableObject>();

		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		/// <summary>Constructs through the parameterless constructor (private ones too), then sends Awake and OnEnable.</summary>
		public static ScriptableObject CreateInstance(Type type)
		{
			var instance = (ScriptableObject)Activator.CreateInstance(type, true);
			Register(instance);
			return instance;
		}

		internal static void Register(ScriptableObject instance)
		{
			all.Add(instance);
			Lifecycle.Send(instance, "Awake");
			Lifecycle.Send(instance, "OnEnable");
		}
	}
}
