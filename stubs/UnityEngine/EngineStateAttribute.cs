// Stand-in internal: marks an engine bookkeeping field that Instantiate must not copy.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	internal sealed class EngineStateAttribute : Attribute
	{
	}
}
