using System;
using UnityEngine;

public delegate void CameraListenerCallHandler(Camera camera);

/// <summary>
/// Concrete, non-generic, Serializable subclass of IUnifiedContainer for ICameraListener.
/// </summary>
[Serializable]
public class ICameraListenerContainer : IUnifiedContainer<ICameraListener>
{
}
