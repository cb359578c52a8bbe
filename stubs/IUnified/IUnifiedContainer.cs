// Stand-in for the IUnified plugin's IUnifiedContainer<T>: a serialisable field that holds an object through one of its interfaces (set in code by Host's scene builder in place of the inspector).
using System;

[Serializable]
public class IUnifiedContainer<TResult> where TResult : class
{
	public TResult Result { get; set; }
}
