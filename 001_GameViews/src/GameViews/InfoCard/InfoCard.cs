/*
 * Info cards each wrap one game object (a clue, a journey departure or a ghost) for display. The
 * base class's static factory methods choose the subclass, because the constructors are protected
 * or internal. SetHasBeenViewed does nothing except on clue cards, where it clears the clue's new
 * flag. Clue cards count as equal only when they wrap the same clue instance.
 */
using GameData;
using GameData.Clues;
using GameData.Multiplayer;
using GameResources.MapData;
using UnityEngine.UI;

namespace GameViews.InfoCard {
    public class InfoCard {
        
        #region Constructor

        protected InfoCard() {
        }

        #endregion

        #region Public methods
        public virtual void SetHasBeenViewed() {
            // Base impl is no-op
        }

        #endregion
        
        #region Static methods
        public static InfoCard CreateInfoCardWithClue(Clue clue) {
            return new ClueInfoCard(clue);
        }

        public static InfoCard CreateInfoCardForDepartureOnJourney(
            IJourneyInfo journey) {

            return new DepartureInfoCard(journey);
        }

        public static InfoCard CreateInfoCardForGhost(Ghost ghost) {
            return new GhostInfoCard(ghost);
        }

        #endregion
    }

    public class ClueInfoCard : InfoCard {
        #region Public properties

        public Clue clue { get; private set; }

        #endregion

        #region Constructor

        internal ClueInfoCard(Clue clue) {
            this.clue = clue;
        }

        #endregion

        #region Public methods

        public override void SetHasBeenViewed() {
            clue.isNew = false;
        }

        #endregion

        #region Equality and hash code

        public override bool Equals(object other) {
            var otherTyped = other as ClueInfoCard;
            if (otherTyped == null)
                return false;

            // Uses reference identity, so two cards built for the same Clue object are equal even
            // though they are separate card instances.
            return ReferenceEquals(clue, otherTyped.clue);
        }

        public override int GetHashCode() {
            return clue.GetHashCode();
        }

        #endregion
    }

    /// <summary>
    /// Keeps default reference equality and the base no-op SetHasBeenViewed, so viewing a ghost
    /// card changes nothing.
    /// </summary>
    public class GhostInfoCard : InfoCard {
        #region Public properties

        public Ghost ghost { get; private set; }

        #endregion

        #region Constructor

        internal GhostInfoCard(Ghost ghost) {
            this.ghost = ghost;
        }

        #endregion

    }
}
