// Host: builds the player prefab that Game instantiates for each new trip.
using UnityEngine;

namespace Host
{
    public static partial class SceneBuilder
    {
        /// <summary>The traveller: an object with the Player component.</summary>
        public static GameObject BuildPlayerPrefab()
        {
            var player = NewPrefab("Player");
            player.AddComponent<Game.Player.Player>();
            return player;
        }
    }
}
