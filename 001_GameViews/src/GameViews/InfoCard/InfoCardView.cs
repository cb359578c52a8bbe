using UnityEngine;

namespace GameViews.InfoCard
{
	/// <summary>
	/// Base of the cards in the info card row. A card shows its infoCard: it is drawn at Start and
	/// again in the Update after the card or anything it shows changed (dirty). A tap on the card
	/// (OnClicked) raises OnClick, so the row can bring the card to the centre.
	/// </summary>
	public abstract class InfoCardView : MonoBehaviour
	{
		public delegate void OnClickEvent(InfoCardView infoCardView);
		public event OnClickEvent OnClick;

		InfoCard _infoCard;

		public InfoCard infoCard
		{
			get { return _infoCard; }
			set
			{
				_infoCard = value;
				dirty = true;
			}
		}

		/// <summary>
		/// Set when the card must be drawn again; the next Update draws it.
		/// </summary>
		protected bool dirty { get; set; }

		protected virtual void Awake()
		{
		}

		protected virtual void Start()
		{
			UpdateFromCurrentInfoCard();
			dirty = false;
		}

		protected virtual void Update()
		{
			if (dirty)
			{
				dirty = false;
				UpdateFromCurrentInfoCard();
			}
		}

		public virtual void OnClicked()
		{
			if (OnClick != null)
				OnClick(this);
		}

		/// <summary>
		/// Fills the card's texts and images from infoCard.
		/// </summary>
		protected abstract void UpdateFromCurrentInfoCard();
	}
}
