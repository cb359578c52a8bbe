using System.Globalization;

public static partial class Utils
{
    public static class Convert
    {
        /// <summary>
        /// Converts a loosely typed value (e.g. a long or string read from JSON) to T; null stays
        /// null (or T's default).
        /// </summary>
        public static T ChangeType<T>(object value)
        {
            if (value == null)
                return default(T);
            return (T)System.Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }
    }
}
