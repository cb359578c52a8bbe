/*
 * Base for one visual state of a suitcase. Init stores the owning suitcase view and starts the
 * state hidden, and Show and Hide toggle the GameObject's active flag.
 */
using UnityEngine;
using GameViews.Luggage;

namespace GameViews.Luggage
{
    public class SuitcaseStateView : MonoBehaviour
    {
        protected SuitcaseView suitcaseView;

        public virtual void Init(SuitcaseView suitcaseView)
        {
            this.suitcaseView = suitcaseView;
            Hide();
        }

        public virtual void Show()
        {
            gameObject.SetActive(true);
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
