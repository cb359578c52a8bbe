/// <summary>
/// Parameterless, void callback type paired with OnStartDraggingEvent for drag end.
/// </summary>
public delegate void OnStopDraggingEvent();
