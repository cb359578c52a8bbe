using Newtonsoft.Json.Linq;

/// <summary>
/// Extension methods on JToken for reading data files.
/// </summary>
public static class JTokenX
{
    /// <summary>The child under key as a T, or T's default when there is none.</summary>
    public static T ChildAsObject<T>(this JToken token, string key)
    {
        return token.TryChildAsObject(key, default(T));
    }

    /// <summary>The child under key as a T, or defaultValue when there is none.</summary>
    public static T TryChildAsObject<T>(this JToken token, string key, T defaultValue)
    {
        JToken child = token[key];
        if (child == null || child.Type == JTokenType.Null)
            return defaultValue;
        return child.ToObject<T>();
    }
}
