/*
 * Fixes IUnifiedContainer to IPlayer as a concrete serializable class.
 */
using System;
using Newtonsoft.Json;

namespace Game.Player {

	[Serializable]
	public class IPlayerContainer : IUnifiedContainer<IPlayer> {}

}
