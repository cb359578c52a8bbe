namespace Game.UserInput
{
    /// <summary>
    /// Mouse events raised by UserInput; each carries "isUI" (bool, the mouse is over UI) and
    /// "screenPos" (Vector2, screen pixels).
    /// </summary>
    public static class Constants
    {
        public const string kEvent_UserMovedMouse = "UserMovedMouse";
        public const string kEvent_UserClickedMouse = "UserClickedMouse";
        public const string kEvent_UserDoubleClickedMouse = "UserDoubleClickedMouse";
        public const string kEvent_UserAnyHeldMouse_Begin = "UserAnyHeldMouse_Begin";
        public const string kEvent_UserHeldMouse_End = "UserHeldMouse_End";
    }
}
