// Stand-in internal: Instantiate's copy. A GameObject tree is copied with its components; a component's serialized
// fields are copied as the engine does (engine types: all their fields), and references into the copied tree point
// at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags kFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		const int kMaxDepth = 10;

		internal static Object Clone(Object original)
		{
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject sourceRoot = original as GameObject ?? (original as Component)?.gameObject;
			if (sourceRoot == null)
			{
				var copy = (Object)New(original.GetType());
				if (copy.GetInstanceID() == 0)
					copy.AssignInstanceId();
				map[original] = copy;
				CopyFields(original, copy, map);
				copy.name = original.name + "(Clone)";
				if (copy is ScriptableObject so)
					ScriptableObject.Register(so);
				return copy;
			}

			GameObject root = CopyTree(sourceRoot, null, map);
			foreach (KeyValuePair<Object, Object> pair in map.ToArray())
				if (!(pair.Key is GameObject))
					CopyFields(pair.Key, pair.Value, map);
			root.name = sourceRoot.name + "(Clone)";
			root.transform.localPosition = sourceRoot.transform.position;
			root.transform.localRotation = sourceRoot.transform.rotation;
			if (root.activeSelf)
				Lifecycle.ActiveChanged(root, false);
			return map[original];
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name, true);
			copy.SetActiveSilently(source.activeSelf);
			copy.layer = source.layer;
			copy.tag = source.tag;
			copy.hideFlags = source.hideFlags;
			map[source] = copy;
			foreach (Component c in source.components)
			{
				if (!Object.Alive(c))
					continue;
				var component = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.AddComponentInternal(component);
				map[c] = component;
			}
			if (parent != null)
				copy.transform.AttachCopy(parent);
			foreach (Transform child in source.transform.children)
				CopyTree(child.gameObject, copy.transform, map);
			return copy;
		}

		static void CopyFields(object source, object target, Dictionary<Object, Object> map)
		{
			for (Type t = source.GetType(); t != null && t != typeof(object); t = t.BaseType)
			{
				bool engineType = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo field in t.GetFields(kFields))
				{
					if (field.IsDefined(typeof(EngineStateAttribute)) || !engineType && (field.IsInitOnly || !IsSerialized(field)))
						continue;
					field.SetValue(target, CopyValue(field.GetValue(source), map, 0));
				}
			}
		}

		/// <summary>A new instance through the parameterless constructor, or uninitialized if there is none.</summary>
		static object New(Type type)
		{
			return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true)
				: RuntimeHelpers.GetUninitializedObject(type);
		}

		/// <summary>What the engine saves of a script: public or [SerializeField] fields, not [NonSerialized], of a type it can save.</summary>
		static bool IsSerialized(FieldInfo field)
		{
			if (field.IsDefined(typeof(NonSerializedAttribute)) || field.IsDefined(typeof(CompilerGeneratedAttribute)))
				return false;
			if (!field.IsPublic && !field.IsDefined(typeof(SerializeField)))
				return false;
			return IsSerializableType(field.FieldType);
		}

		static bool IsSerializableType(Type type)
		{
			if (type.IsArray)
				return type.GetArrayRank() == 1 && IsSerializableType(type.GetElementType());
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
				return IsSerializableType(type.GetGenericArguments()[0]);
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
				return true;
			if (type.Assembly == typeof(Object).Assembly)
				return !typeof(Delegate).IsAssignableFrom(type) && !type.IsInterface;
			return !type.IsAbstract && !type.IsInterface && !type.IsGenericType && type.IsDefined(typeof(SerializableAttribute), false);
		}

		/// <summary>Copies a field value: engine objects (and delegates on them) are remapped into the copy, lists and plain data are copied deeply.</summary>
		static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null)
				return null;
			if (value is Object o)
				return map.TryGetValue(o, out Object mapped) ? mapped : o;
			if (value is Delegate d)
				return d.Target is Object target && map.TryGetValue(target, out Object mappedTarget) && d.GetInvocationList().Length == 1
					? Delegate.CreateDelegate(d.GetType(), mappedTarget, d.Method)
					: d;
			Type type = value.GetType();
			// Struct values come back as a field-for-field copy, so an array or List held inside a
			// serializable struct stays shared between the original and the clone, whereas the
			// engine's Instantiate gives the clone its own.
			if (type.IsPrimitive || type.IsEnum || type.IsValueType || value is string || depth >= kMaxDepth)
				return value;
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
					copy.Add(CopyValue(item, map, depth + 1));
				return copy;
			}
			if (value is IDictionary dictionary)
			{
				var copy = (IDictionary)New(type);
				foreach (DictionaryEntry entry in dictionary)
					copy[entry.Key] = CopyValue(entry.Value, map, depth + 1);
				return copy;
			}
			if (value is IEnumerable)
			{
				ConstructorInfo fromItems = type.IsGenericType && type.Namespace == "System.Collections.Generic"
					? type.GetConstructor(new[] { typeof(IEnumerable<>).MakeGenericType(type.GetGenericArguments()[0]) })
					: null;
				return fromItems != null ? fromItems.Invoke(new[] { value }) : value;
			}
			bool engineType = type.Assembly == typeof(Object).Assembly;
			if (!engineType && (type.IsGenericType || !type.IsDefined(typeof(SerializableAttribute), false)))
				return value;
			object instance = New(type);
			// Every field of a nested serializable object is copied here, private and
			// [NonSerialized] ones included, whereas the engine's Instantiate carries over only
			// the fields it serializes (public or [SerializeField]).
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo field in t.GetFields(kFields))
					field.SetValue(instance, CopyValue(field.GetValue(value), map, depth + 1));
			return instance;
		}
	}
}
