// Stand-in for UnityEngine.Object: the base of every engine object (name, identity, Instantiate, Destroy, lookups).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		static int s_nextInstanceId = 1;

		[EngineState] int _instanceId;
		[EngineState] internal bool destroyed;
		[EngineState] internal bool destroyQueued;
		string _name = "";

		public HideFlags hideFlags;

		public Object()
		{
			_instanceId = s_nextInstanceId++;
		}

		internal void AssignInstanceId()
		{
			_instanceId = s_nextInstanceId++;
		}

		public virtual string name
		{
			get { return _name; }
			set { _name = value; }
		}

		public int GetInstanceID()
		{
			return _instanceId;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			return other is Object o ? this == o : other == null && !Alive(this);
		}

		public override int GetHashCode()
		{
			return _instanceId;
		}

		/// <summary>True while the object exists, i.e. it is not null and not destroyed.</summary>
		internal static bool Alive(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aliveA = Alive(a), aliveB = Alive(b);
			if (!aliveA || !aliveB)
				return aliveA == aliveB;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return Alive(o);
		}

		/// <summary>Copies a GameObject tree (or the tree of a component's GameObject) or any other object.</summary>
		public static Object Instantiate(Object original)
		{
			if (!Alive(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			return Cloner.Clone(original);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		/// <summary>Destroys the object at the end of the frame (a GameObject with its children and components).</summary>
		public static void Destroy(Object obj)
		{
			if (!Alive(obj) || obj.destroyQueued)
				return;
			obj.destroyQueued = true;
			EngineLoop.pendingDestroys.Add(obj);
		}

		/// <summary>Keeps the object's root GameObject when Application.LoadLevel unloads the scene.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
				go.transform.root.gameObject.keptOnLoad = true;
		}

		/// <summary>The live objects of a type: GameObjects and components active in the hierarchy, and ScriptableObjects.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in GameObject.all.ToArray())
			{
				if (!Alive(go) || !go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
					found.Add(go);
				foreach (Component c in go.components)
					if (Alive(c) && type.IsInstanceOfType(c))
						found.Add(c);
			}
			foreach (ScriptableObject so in ScriptableObject.all)
				if (Alive(so) && type.IsInstanceOfType(so))
					found.Add(so);
			return found.ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		}
	}
}
