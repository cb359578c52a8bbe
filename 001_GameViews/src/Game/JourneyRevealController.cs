using System;
using System.Collections.Generic;
using System.Linq;
using GameResources.MapData;
using GameViews.Globe;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// On the Game object: reveals the journeys that have become visible worldwide by drawing each
    /// out along its length, one batch at a time, once the prologue is over. GlobeController leaves
    /// the journeys being revealed to it, and shows the revealed ones as known.
    /// </summary>
    public class JourneyRevealController : MonoBehaviour
    {
        public float revealTime = 1.5f;

        readonly HashSet<IJourneyInfo> _revealed = new HashSet<IJourneyInfo>();
        float _progress;
        Action _thenDo;

        public bool routeDemonstrationIsActive { get { return journeysBeingRevealed != null; } }
        public ICollection<IJourneyInfo> journeysBeingRevealed { get; private set; }
        public ICollection<IJourneyInfo> journeysAlreadyRevealed { get { return _revealed; } }

        /// <summary>
        /// Reveals the new journeys, if there are any, then does thenDo.
        /// </summary>
        public void DemonstrateAnyNewJourneysThen(Action thenDo)
        {
            if (!IfDemonstrateAnyNewJourneysThen(thenDo) && thenDo != null)
            {
                thenDo();
            }
        }

        /// <summary>
        /// Does thenDo after revealing, only if there is something to reveal.
        /// </summary>
        public bool IfDemonstrateAnyNewJourneysThen(Action thenDo)
        {
            if (!routeDemonstrationIsActive)
            {
                var player = GameData.Static.player;
                var newJourneys = player == null ? null : player.visibleJourneysWorldwide.Where(journey => !_revealed.Contains(journey)).ToList();
                if (newJourneys == null || newJourneys.Count == 0)
                {
                    return false;
                }
                journeysBeingRevealed = newJourneys;
                _progress = 0f;
            }
            _thenDo += thenDo;
            return true;
        }

        public void RevealVisibleJourneysImmediately()
        {
            _revealed.UnionWith(GameData.Static.player.visibleJourneysWorldwide);
            GameData.Static.game.globeController.MarkJourneyAppearanceDirty();
        }

        void Update()
        {
            if (!routeDemonstrationIsActive)
            {
                if (!GameData.Static.game.prologueActive)
                {
                    IfDemonstrateAnyNewJourneysThen(null);
                }
                return;
            }

            _progress = Mathf.Min(_progress + Time.unscaledDeltaTime / revealTime, 1f);
            foreach (IJourneyInfo journeyInfo in journeysBeingRevealed)
            {
                IJourneyMutable journey;
                if (GameViews.Static.globeView.journeyManager.mutableJourneys.TryGetValue(journeyInfo, out journey))
                {
                    journey.discoveredDistance = _progress * journeyInfo.surfaceDistance;
                }
            }

            if (_progress >= 1f)
            {
                _revealed.UnionWith(journeysBeingRevealed);
                journeysBeingRevealed = null;
                GameData.Static.game.globeController.MarkJourneyAppearanceDirty();
                Action thenDo = _thenDo;
                _thenDo = null;
                if (thenDo != null)
                {
                    thenDo();
                }
            }
        }
    }
}
