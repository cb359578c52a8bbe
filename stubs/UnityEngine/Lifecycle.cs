// Stand-in internal: sends the engine's messages (Awake, OnEnable, OnDisable, OnDestroy, ...) as objects are
// added, activated, enabled and destroyed; messages are found by name on the class hierarchy, private or public.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Lifecycle
	{
		static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>Every component not yet destroyed, in the order they were added (the frame loop's order).</summary>
		internal static readonly List<Component> components = new List<Component>();

		internal static MethodInfo FindMessage(Type type, string message, Type[] parameters)
		{
			if (s_methods.TryGetValue((type, message), out MethodInfo found))
				return found;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; found == null && t != null && t != typeof(Object); t = t.BaseType)
				found = t.GetMethod(message, flags, null, parameters, null);
			s_methods[(type, message)] = found;
			return found;
		}

		internal static bool HasMessage(Object target, string message)
		{
			return FindMessage(target.GetType(), message, Type.EmptyTypes) != null;
		}

		/// <summary>Calls the message if the object's class has it; an exception is logged, as the engine does.</summary>
		internal static void Send(Object target, string message, params object[] args)
		{
			MethodInfo method = FindMessage(target.GetType(), message, args.Select(a => a.GetType()).ToArray());
			if (method == null)
				return;
			try
			{
				object result = method.Invoke(target, args);
				if (result is IEnumerator routine && target is MonoBehaviour behaviour)
					behaviour.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}

		/// <summary>Sends the message to the object's components that are enabled and active.</summary>
		internal static void SendToActive(GameObject go, string message)
		{
			foreach (Component c in go.components.ToArray())
				if (c.enabledNotified)
					Send(c, message);
		}

		internal static void Register(Component component)
		{
			components.Add(component);
		}

		static bool IsEnabled(Component c)
		{
			return !(c is Behaviour b) || b.enabled;
		}

		/// <summary>Awake (once), then OnEnable if enabled, for a component whose object is active in the hierarchy.</summary>
		internal static void Activate(Component c)
		{
			if (!Object.Alive(c) || !c.gameObject.activeInHierarchy)
				return;
			if (!c.awoken)
			{
				c.awoken = true;
				Send(c, "Awake");
			}
			if (Object.Alive(c) && IsEnabled(c) && !c.enabledNotified && c.gameObject.activeInHierarchy)
			{
				c.enabledNotified = true;
				Send(c, "OnEnable");
			}
		}

		static void Deactivate(Component c)
		{
			if (c.enabledNotified)
			{
				c.enabledNotified = false;
				Send(c, "OnDisable");
			}
		}

		/// <summary>After activeSelf or the parent changed: wakes or disables the tree if its activity in the hierarchy changed.</summary>
		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			bool nowActive = go.activeInHierarchy;
			if (!wasActive && nowActive)
				ActivateTree(go);
			else if (wasActive && !nowActive)
				DeactivateTree(go);
		}

		static void ActivateTree(GameObject go)
		{
			if (!go.activeInHierarchy)
				return;
			foreach (Component c in go.components.ToArray())
				Activate(c);
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf)
					ActivateTree(child.gameObject);
		}

		static void DeactivateTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				Deactivate(c);
				if (c is MonoBehaviour behaviour)
					EngineLoop.StopCoroutines(behaviour);
			}
			foreach (Transform child in go.transform.children.ToArray())
				DeactivateTree(child.gameObject);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b.gameObject == null || !b.awoken || !b.gameObject.activeInHierarchy)
				return;
			if (b.enabled)
				Activate(b);
			else
				Deactivate(b);
		}

		/// <summary>Destroys now: OnDisable and OnDestroy, then the object is gone (== null).</summary>
		internal static void DestroyNow(Object obj)
		{
			if (!Object.Alive(obj))
				return;
			switch (obj)
			{
				case GameObject go:
					DeactivateTree(go);
					DestroyTree(go);
					if (go.transform.parent != null)
						go.transform.parent.children.Remove(go.transform);
					break;
				case Transform t:
					Debug.LogError("Can't destroy Transform component of '" + t.name + "'.");
					return;
				case Component c:
					Deactivate(c);
					if (c is MonoBehaviour behaviour)
						EngineLoop.StopCoroutines(behaviour);
					if (c.awoken)
						Send(c, "OnDestroy");
					c.gameObject.components.Remove(c);
					c.destroyed = true;
					break;
				case ScriptableObject so:
					Send(so, "OnDisable");
					Send(so, "OnDestroy");
					ScriptableObject.all.Remove(so);
					so.destroyed = true;
					break;
				default:
					obj.destroyed = true;
					break;
			}
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c.awoken)
					Send(c, "OnDestroy");
			foreach (Transform child in go.transform.children.ToArray())
				DestroyTree(child.gameObject);
			foreach (Component c in go.components)
				c.destroyed = true;
			go.destroyed = true;
		}

		/// <summary>Drops destroyed objects from the engine's lists.</summary>
		internal static void Purge()
		{
			components.RemoveAll(c => c.destroyed);
			GameObject.all.RemoveAll(go => go.destroyed);
		}
	}
}
