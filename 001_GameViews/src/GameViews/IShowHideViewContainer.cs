/*
 * Serializable container holding an IShowHideView through IUnifiedContainer.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

namespace GameViews {
	[Serializable]
	public class IShowHideViewContainer : IUnifiedContainer<IShowHideView> {
	}
}
