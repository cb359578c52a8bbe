/*
 * Closes the generic container over ICameraListener as a concrete serializable type.
 */
using System;
using UnityEngine;

[Serializable]
public class ICameraListenerContainer : IUnifiedContainer<ICameraListener>
{
}
