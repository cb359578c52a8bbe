using System;

namespace Game {

	/// <summary>
	/// A serializable concrete type for a container holding an IGame.
	/// </summary>
	[Serializable]
	public class IGameContainer : IUnifiedContainer<IGame> {}

}
