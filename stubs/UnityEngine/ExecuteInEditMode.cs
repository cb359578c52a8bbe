// Stand-in for UnityEngine.ExecuteInEditMode (an editor marker; no effect here).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.All)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}
}
