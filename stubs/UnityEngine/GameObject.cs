// Stand-in for UnityEngine.GameObject: a named node holding a Transform and components, active or not.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		/// <summary>Every GameObject not yet destroyed, in creation order.</summary>
		internal static readonly List<GameObject> all = new List<GameObject>();

		[EngineState] internal readonly List<Component> components = new List<Component>();
		[EngineState] bool _activeSelf = true;
		[EngineState] internal bool keptOnLoad;

		/// <summary>
		/// Any int is kept here, while Unity's layer setter refuses values outside 0 to 31 with an
		/// error.
		/// </summary>
		public int layer;
		/// <summary>
		/// Any string can be set here, while Unity throws when the tag is not defined in the
		/// project's tag list.
		/// </summary>
		public string tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			AddComponentInternal(new Transform());
			all.Add(this);
		}

		/// <summary>Used by Instantiate: a GameObject with no components yet.</summary>
		internal GameObject(string name, bool bare)
		{
			this.name = name;
			all.Add(this);
		}

		public Transform transform
		{
			get { return components.Count > 0 ? components[0] as Transform : null; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return _activeSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (!t.gameObject._activeSelf)
						return false;
				return !destroyed;
			}
		}

		public void SetActive(bool value)
		{
			if (_activeSelf == value)
				return;
			bool wasActive = activeInHierarchy;
			_activeSelf = value;
			Lifecycle.ActiveChanged(this, wasActive);
		}

		internal void SetActiveSilently(bool value)
		{
			_activeSelf = value;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>
		/// A type marked DisallowMultipleComponent is added again here even when the object already
		/// has one, whereas Unity logs an error and returns null instead.
		/// </summary>
		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
					if (required != null && GetComponent(required) == null)
						AddComponent(required);
			if (typeof(Transform).IsAssignableFrom(componentType))
				return Transform.Replace(this, componentType);
			var component = (Component)Activator.CreateInstance(componentType, true);
			AddComponentInternal(component);
			if (activeInHierarchy)
				Lifecycle.Activate(component);
			return component;
		}

		internal void AddComponentInternal(Component component)
		{
			component.gameObjectField = this;
			components.Add(component);
			Lifecycle.Register(component);
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (Alive(c) && type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			return components.Where(c => Alive(c) && c is T).Cast<T>().ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return (T)(object)InChildren(typeof(T), includeInactive).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return InChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		}

		/// <summary>The first T on this object or its ancestors (active ones unless includeInactive).</summary>
		public T GetComponentInParent<T>(bool includeInactive = false)
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				if (!includeInactive && !t.gameObject.activeInHierarchy)
					continue;
				Component c = t.gameObject.GetComponent(typeof(T));
				if (c != null)
					return (T)(object)c;
			}
			return default(T);
		}

		/// <summary>This object's components and its descendants', depth first; inactive objects only when asked.</summary>
		IEnumerable<Component> InChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
				yield break;
			foreach (Component c in components.ToArray())
				if (Alive(c) && type.IsInstanceOfType(c))
					yield return c;
			foreach (Transform child in transform.children.ToArray())
				foreach (Component c in child.gameObject.InChildren(type, includeInactive))
					yield return c;
		}

		/// <summary>The first active GameObject with this name, or at the end of this "a/b/c" path ("/a/b": a is a root).</summary>
		public static GameObject Find(string name)
		{
			string[] parts = name.Split('/');
			bool fromRoot = name.StartsWith("/");
			if (fromRoot)
				parts = parts.Skip(1).ToArray();
			foreach (GameObject go in all.ToArray())
			{
				if (!Alive(go) || !go.activeInHierarchy || go.name != parts[parts.Length - 1])
					continue;
				Transform t = go.transform;
				int i = parts.Length - 2;
				for (; i >= 0; i--)
				{
					t = t.parent;
					if (t == null || t.name != parts[i])
						break;
				}
				if (i < 0 && (!fromRoot || t.parent == null))
					return go;
			}
			return null;
		}
	}
}
