using System;
using System.Collections.Generic;

public static partial class Utils
{
    /// <summary>
    /// Named event channels: listeners subscribe to a name, and raising the name calls each of them
    /// in the order they subscribed.
    /// </summary>
    public static class Event
    {
        static readonly Dictionary<string, Delegate> _listeners = new Dictionary<string, Delegate>();

        public static void RaiseEvent<TArgs>(string eventName, TArgs args) where TArgs : EventArgs
        {
            Delegate listeners;
            lock (_listeners)
                _listeners.TryGetValue(eventName, out listeners);
            var handler = listeners as EventHandler<TArgs>;
            if (handler != null)
                handler(null, args);
        }

        /// <summary>Returns the handler, so that it can be kept for RemoveListener.</summary>
        public static EventHandler<TArgs> AddListener<TArgs>(string eventName, EventHandler<TArgs> handler) where TArgs : EventArgs
        {
            lock (_listeners)
            {
                Delegate listeners;
                _listeners.TryGetValue(eventName, out listeners);
                _listeners[eventName] = Delegate.Combine(listeners, handler);
            }
            return handler;
        }

        public static void RemoveListener<TArgs>(string eventName, EventHandler<TArgs> handler) where TArgs : EventArgs
        {
            lock (_listeners)
            {
                Delegate listeners;
                if (!_listeners.TryGetValue(eventName, out listeners))
                    return;
                listeners = Delegate.Remove(listeners, handler);
                if (listeners != null)
                    _listeners[eventName] = listeners;
                else
                    _listeners.Remove(eventName);
            }
        }

        /// <summary>
        /// Keeps track of the listeners an object adds, so that it can remove them all at once
        /// (typically in OnDisable or OnDestroy).
        /// </summary>
        public class EventHelper<THandler>
        {
            readonly Action<string, THandler> _add;
            readonly Action<string, THandler> _remove;
            readonly List<KeyValuePair<string, THandler>> _added = new List<KeyValuePair<string, THandler>>();

            public EventHelper(Action<string, THandler> add, Action<string, THandler> remove)
            {
                _add = add;
                _remove = remove;
            }

            public void AddListener(string eventName, THandler handler)
            {
                _add(eventName, handler);
                _added.Add(new KeyValuePair<string, THandler>(eventName, handler));
            }

            public void AddListeners(string[] eventNames, THandler handler)
            {
                foreach (string eventName in eventNames)
                    AddListener(eventName, handler);
            }

            public void RemoveAllListeners()
            {
                foreach (var added in _added)
                    _remove(added.Key, added.Value);
                _added.Clear();
            }
        }
    }
}
