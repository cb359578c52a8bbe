using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Extension methods on GameObject and Component.
/// </summary>
public static class GameObjectExtensions
{
    /// <summary>
    /// The nearest descendant with the name (breadth first, inactive ones included), or null.
    /// </summary>
    public static GameObject FindChildWithName(this GameObject gameObject, string name)
    {
        var toSearch = new Queue<Transform>();
        toSearch.Enqueue(gameObject.transform);
        while (toSearch.Count > 0)
        {
            foreach (Transform child in toSearch.Dequeue())
            {
                if (child.name == name)
                    return child.gameObject;
                toSearch.Enqueue(child);
            }
        }
        return null;
    }

    /// <summary>The first component that is a T (T may be an interface), or null.</summary>
    public static T GetComponentWhichImplements<T>(this GameObject gameObject) where T : class
    {
        return Testomatic.GameObjectUtils.GetComponentWhichImplements<T>(gameObject);
    }

    public static T GetComponentWhichImplements<T>(this Component component) where T : class
    {
        return component.gameObject.GetComponentWhichImplements<T>();
    }

    /// <summary>The parent object, or null at the top of the hierarchy.</summary>
    public static GameObject GetParent(this GameObject gameObject)
    {
        return Testomatic.GameObjectUtils.GetParent(gameObject);
    }

    /// <summary>Destroys the object from the main thread's queue (safe to call from any thread).</summary>
    public static void DestroyOnMainThread(this GameObject gameObject)
    {
        U3D.Threading.Dispatcher.RunInMainThread(() => Object.Destroy(gameObject));
    }

    /// <summary>The names of the object and its parents from the top, e.g. "Game/Globe/Camera".</summary>
    public static string GetFullName(this Component component, string separator = "/")
    {
        string fullName = component.name;
        for (Transform parent = component.transform.parent; parent != null; parent = parent.parent)
            fullName = parent.name + separator + fullName;
        return fullName;
    }

    extension(GameObject)
    {
        /// <summary>Every component on an active object that is a T (T may be an interface).</summary>
        public static T[] FindAllComponentsWhichImplement<T>() where T : class
        {
            var found = new List<T>();
            foreach (Component component in Object.FindObjectsOfType<Component>())
                if (component is T match)
                    found.Add(match);
            return found.ToArray();
        }
    }
}
