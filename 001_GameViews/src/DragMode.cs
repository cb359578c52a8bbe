/// <summary>
/// Two drag modes, Hold and Click, numbered 0 and 1 in order.
/// </summary>
public enum DragMode { Hold, Click }
