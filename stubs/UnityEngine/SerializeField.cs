// Stand-in for UnityEngine.SerializeField: marks a private field the engine saves, so Instantiate copies it.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.All)]
	public sealed class SerializeField : Attribute
	{
	}
}
