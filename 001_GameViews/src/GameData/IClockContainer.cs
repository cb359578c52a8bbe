/*
 * Serializable container that holds an IClock through the generic unified container.
 */
using System;

namespace GameData
{
	[Serializable]
	public class IClockContainer : IUnifiedContainer<IClock>
	{}
}
