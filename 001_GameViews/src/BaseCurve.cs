/*
 * Abstract keyed curve over values of type T: subclasses store keys by time, evaluate at a time
 * and report a length.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class BaseCurve<T>
{
	public abstract void    AddKey              (float time, T t);
	public abstract T       Evaluate            (float time);
	public abstract void    SetPostWrapMode     (WrapMode _postWrapMode);
	
	public abstract void    Reset               ();
	public abstract float   GetLength           ();
}
