/*
 * Serializable container that holds an IMutableClock through the generic unified container.
 */
using System;

namespace GameData
{
	[Serializable]
	public class IMutableClockContainer : IUnifiedContainer<IMutableClock>
	{}
}
