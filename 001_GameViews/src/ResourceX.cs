using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Helpers over Resources.
/// </summary>
public static class ResourceX
{
    /// <summary>
    /// Every asset of the type in a resource folder, keyed by asset name; a later asset of the same
    /// name replaces an earlier one.
    /// </summary>
    public static IDictionary<string, T> LoadAll<T>(string folder) where T : Object
    {
        var assets = new Dictionary<string, T>();
        foreach (T asset in Resources.LoadAll<T>(folder))
            assets[asset.name] = asset;
        return assets;
    }
}
