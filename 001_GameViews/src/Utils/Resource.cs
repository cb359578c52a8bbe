public static partial class Utils
{
    public static class Resource
    {
        /// <summary>
        /// Joins the parts of a Resources path with '/', whatever the platform.
        /// </summary>
        public static string PathCombine(string folder, string name)
        {
            return string.IsNullOrEmpty(folder) ? name : folder.TrimEnd('/') + "/" + name;
        }
    }
}
