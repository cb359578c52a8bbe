/// <summary>
/// Parameterless, void callback type for a drag start notification.
/// </summary>
public delegate void OnStartDraggingEvent();
