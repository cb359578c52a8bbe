// Stand-in for UnityEngine.HideInInspector (an editor marker; no effect here).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.All)]
	public sealed class HideInInspector : Attribute
	{
	}
}
