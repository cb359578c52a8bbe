using System;
using System.Collections.Generic;

/// <summary>
/// A way to raise an event using an event name and associated (possibly empty) dictionary of data, rather than a static class containing ALL possible events.
/// This runtime version is best used for events which are known only at runtime.
/// </summary>
public static class DynamicEvent 
{
    /// <summary>
    /// Carries an event's name and a data dictionary; data is never null, so listeners can read it
    /// without checking.
    /// </summary>
    public class Args : EventArgs
    {
	    public Args()
	    {
		    _name = string.Empty;
		    _data = new Dictionary<string, object>();
	    }

	    /// <summary>
	    /// The dictionary passed in is stored as is, not copied, so later changes by the caller are
	    /// visible through data.
	    /// </summary>
	    public Args(string name, IDictionary<string, object> data)
	    {
		    _name = name;
		    if (data == null)
		    {
			    _data = new Dictionary<string, object>();
		    }
		    else
		    {
			    _data = data;
		    }
	    }

	    public string name
	    {
		    get { return _name; }
	    }

	    public IDictionary<string, object> data
	    {
		    get { return _data; }
	    }

	    private string _name;
	    private IDictionary<string, object> _data;
    }

    /// <summary>
    /// Raise specific dynamic event with no data middleman, but not given EventArgs data.
    /// </summary>
    public static void Raise(string eventName)
    {
	    // Null here becomes an empty dictionary in Args, so listeners still get a usable data.
	    Raise(eventName, null);
    }

    /// <summary>
    /// Raise specific dynamic event with the given event data.
    /// </summary>
    public static void Raise(string eventName, IDictionary<string, object> eventData)
    {
	    // The name is used both as the channel and inside the Args, so a receiver shared by
	    // several events can tell them apart.
	    Utils.Event.RaiseEvent(eventName, new Args(eventName, eventData));
    }

    /// <summary>
    /// Register to an associated event name with a receiver delegate to subscribe to.
    /// </summary>
    public static EventHandler<Args> AddListener(string eventName, EventHandler<Args> receiverDelegate)
    {
	    return Utils.Event.AddListener(eventName, receiverDelegate);
    }

    /// <summary>
    /// Remove registeration of the associated receiver delegate from an event name channel
    /// </summary>
    public static void RemoveListener(string eventName, EventHandler<Args> receiverDelegate)
    {
	    Utils.Event.RemoveListener(eventName, receiverDelegate);
    }
}

/// <summary>
/// Usage of some listening game objects to use the event helper in parallel with Dynamic Events.
/// </summary>
public class DynamicEventHelper : Utils.Event.EventHelper<EventHandler<DynamicEvent.Args>>
{
	/// <summary>
	/// Routes subscribe and unsubscribe through DynamicEvent so the helper's handlers use the same
	/// named channels as Raise.
	/// </summary>
	public DynamicEventHelper()
		: base((eventName, eventHandler) => DynamicEvent.AddListener(eventName, eventHandler),
		       (eventName, eventHandler) => DynamicEvent.RemoveListener(eventName, eventHandler))
	{}
}
