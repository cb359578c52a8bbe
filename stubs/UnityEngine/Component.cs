// Stand-in for UnityEngine.Component: something attached to a GameObject.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		[EngineState] internal GameObject gameObjectField;
		[EngineState] internal bool awoken;
		[EngineState] internal bool enabledNotified;
		[EngineState] internal bool started;

		public GameObject gameObject
		{
			get { return gameObjectField; }
		}

		public Transform transform
		{
			get { return gameObjectField != null ? gameObjectField.transform : null; }
		}

		public override string name
		{
			get { return gameObjectField != null ? gameObjectField.name : base.name; }
			set
			{
				if (gameObjectField != null)
					gameObjectField.name = value;
				else
					base.name = value;
			}
		}

		public string tag
		{
			get { return gameObjectField.tag; }
			set { gameObjectField.tag = value; }
		}

		public T GetComponent<T>()
		{
			return gameObjectField.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return gameObjectField.GetComponent(type);
		}

		public T[] GetComponents<T>()
		{
			return gameObjectField.GetComponents<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return gameObjectField.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return gameObjectField.GetComponentsInChildren<T>(includeInactive);
		}

		public T GetComponentInParent<T>(bool includeInactive = false)
		{
			return gameObjectField.GetComponentInParent<T>(includeInactive);
		}

		/// <summary>Calls the method on each component of the object that has it; an error if none has and one is required.</summary>
		public void SendMessage(string methodName, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			Component[] receivers = Array.FindAll(gameObjectField.components.ToArray(), c => Lifecycle.HasMessage(c, methodName));
			foreach (Component c in receivers)
				Lifecycle.Send(c, methodName);
			if (receivers.Length == 0 && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

	}
}
