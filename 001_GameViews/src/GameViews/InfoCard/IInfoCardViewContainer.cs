/*
 * Serializable container holding an IInfoCardsView through IUnifiedContainer.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

namespace GameViews.InfoCard {
	[Serializable]
	public class IInfoCardViewContainer : IUnifiedContainer<IInfoCardsView> {
	}
}
