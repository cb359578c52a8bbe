/*
 * Serializable, non-generic subclass of IUnifiedContainer that holds an IGlobeView.
 */
using System;
using static Utils;

namespace GameViews.Globe {
	[Serializable]
	public class IGlobeViewContainer : IUnifiedContainer<IGlobeView> {
	}
}
