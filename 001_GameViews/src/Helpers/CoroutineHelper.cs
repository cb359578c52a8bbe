using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs an action later, on a hidden object kept across scene loads.
/// </summary>
public class CoroutineHelper : MonoBehaviour
{
    static CoroutineHelper _instance;

    static CoroutineHelper instance
    {
        get
        {
            if (_instance == null)
            {
                var gameObject = new GameObject("CoroutineHelper");
                gameObject.hideFlags = HideFlags.HideAndDontSave;
                DontDestroyOnLoad(gameObject);
                _instance = gameObject.AddComponent<CoroutineHelper>();
            }
            return _instance;
        }
    }

    /// <summary>After the given number of seconds.</summary>
    public static void Delay(Action action, float seconds)
    {
        instance.StartCoroutine(DelayCoroutine(action, seconds));
    }

    /// <summary>After the given number of frames.</summary>
    public static void DelayFrame(Action action, int frames)
    {
        instance.StartCoroutine(DelayFrameCoroutine(action, frames));
    }

    static IEnumerator DelayCoroutine(Action action, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        action();
    }

    static IEnumerator DelayFrameCoroutine(Action action, int frames)
    {
        for (int i = 0; i < frames; ++i)
            yield return null;
        action();
    }
}
