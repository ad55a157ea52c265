namespace Game.UserInput
{
    /// <summary>
    /// Names of the DynamicEvents that MouseInputEvents raises.
    /// </summary>
    public static class Constants
    {
        public const string kEvent_UserMovedMouse = "UserMovedMouse";
        public const string kEvent_UserScrolledMouse_Begin = "UserScrolledMouse_Begin";
        public const string kEvent_UserScrolledMouse = "UserScrolledMouse";
        public const string kEvent_UserScrolledMouse_End = "UserScrolledMouse_End";
    }
}
