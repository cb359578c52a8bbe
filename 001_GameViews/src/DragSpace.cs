/// <summary>
/// Two coordinate spaces, World and Screen, in which dragging can be measured.
/// </summary>
public enum DragSpace { World, Screen }
