// Stand-in for UnityEngine.Events.UnityEvent<T0>: a list of one-argument listeners called in the order they were added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	[Serializable]
	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { _listeners.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { _listeners.Remove(call); }
		public void RemoveAllListeners() { _listeners.Clear(); }

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in _listeners.ToArray())
				call(arg0);
		}
	}
}
