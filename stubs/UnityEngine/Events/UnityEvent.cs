// Stand-in for UnityEngine.Events.UnityEvent: a list of listeners called in the order they were added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	[Serializable]
	public class UnityEvent
	{
		readonly List<UnityAction> _listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { _listeners.Add(call); }
		public void RemoveListener(UnityAction call) { _listeners.Remove(call); }
		public void RemoveAllListeners() { _listeners.Clear(); }

		public void Invoke()
		{
			foreach (UnityAction call in _listeners.ToArray())
				call();
		}
	}
}
