using UnityEngine;

namespace Game.Multiplayer.Parse
{
	/// <summary>
	/// Uploads the playthrough each time the player arrives somewhere, once the frame's arrival
	/// handling is done. Game adds it once logged in.
	/// </summary>
	public class ParseSaveUploadTrigger : MonoBehaviour
	{
		bool _uploadsDisabled = false;
		bool _uploadPending = false;

		DynamicEventHelper _eventHelper = new DynamicEventHelper();

		void Awake()
		{
			_eventHelper.AddListener("PlayerArrivedAtCity", (source, args) => _uploadPending = !_uploadsDisabled);
		}

		void OnDestroy()
		{
			_eventHelper.RemoveAllListeners();
		}

		void Update()
		{
			if (_uploadPending)
			{
				_uploadPending = false;

				var game = GameData.Static.game;
				var multiplayerData = GameData.Static.multiplayerData;
				if (game != null && game.player != null && multiplayerData != null && multiplayerData.isLoggedIn)
				{
					multiplayerData.UploadUpdatedPlaythrough(game.CreatePlayerGhost());
				}
			}
		}

		public void DisableUploads()
		{
			_uploadsDisabled = true;
			_uploadPending = false;
		}

		/// <summary>
		/// An upload still pending belongs to the playthrough that is ending, so it is dropped.
		/// </summary>
		public void StartNewPlaythrough()
		{
			_uploadPending = false;
		}
	}
}
