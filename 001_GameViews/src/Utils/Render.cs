public static partial class Utils
{
    public static class Render
    {
        /// <summary>The width to height ratio of what is being rendered to the screen.</summary>
        public static float CurrentRenderAspect()
        {
            return (float)UnityEngine.Screen.width / UnityEngine.Screen.height;
        }
    }
}
