using System.Collections.Generic;
using UnityEngine;

namespace GameViews.Cloud
{
	/// <summary>
	/// The icons of the cloud menu, copies of the icon prefab named by their kind, laid out in a
	/// row. Unless told to skip the fade, a new set of icons fades in.
	/// </summary>
	public class CloudViewIcons : ShowHideViewBase
	{
		public Icon iconPrefab;
		public float iconSpacing = 120f;
		const float kFadeSpeed = 4f;

		private List<Icon> _icons = new List<Icon>();
		private CanvasGroup _canvasGroup;
		private float _shownFade;
		private float _iconsFade = 1f;

		public void ClearIcons(bool skipFade)
		{
			foreach (Icon icon in _icons)
			{
				// Out of the menu at once; the object itself goes at the end of the frame.
				icon.gameObject.SetActive(false);
				Destroy(icon.gameObject);
			}
			_icons.Clear();
		}

		public Icon AddIcon(string kind)
		{
			return AddIcon(kind, null);
		}

		public Icon AddIcon(string kind, string subtitle)
		{
			Icon icon = Instantiate(iconPrefab);
			icon.transform.SetParentKeepingLocalTransform(transform);
			icon.name = kind;
			icon.SetKind(kind, subtitle);
			_icons.Add(icon);
			return icon;
		}

		/// <summary>
		/// A row centred on the menu, in the order the icons were added.
		/// </summary>
		public void LayoutIcons(bool skipFade)
		{
			for (int i = 0; i < _icons.Count; i++)
			{
				float x = (i - 0.5f * (_icons.Count - 1)) * iconSpacing;
				_icons[i].transform.localPosition = new Vector3(x, 0f, 0f);
			}
			if (!skipFade)
				_iconsFade = 0f;
		}

		public override float GetShownAlpha()
		{
			return _shownFade;
		}

		void Awake()
		{
			_canvasGroup = GetComponent<CanvasGroup>();
		}

		protected override void OnViewUpdate()
		{
			float step = kFadeSpeed * Time.deltaTime;
			_shownFade = Utils.Maths.MoveTowards(_shownFade, isShown ? 1f : 0f, step);
			_iconsFade = Utils.Maths.MoveTowards(_iconsFade, 1f, step);
			_canvasGroup.alpha = _shownFade * _iconsFade;
		}
	}
}
