using System.Collections.Generic;

public static partial class Utils
{
    public static class Debug
    {
        /// <summary>
        /// Debug views: on-screen panels of debug information, shown one at a time by name.
        /// </summary>
        public static class Views
        {
            public interface IDebugView
            {
                bool isShown { get; set; }
                string viewName { get; }
            }

            public interface IDebugViewController
            {
                bool isShown { get; }
                string currentShownViewName { get; }
                ICollection<string> availableViewNames { get; }

                void ShowDebugView(string viewName);
                void HideDebugView();
            }
        }
    }
}
