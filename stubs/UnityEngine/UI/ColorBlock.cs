// Stand-in for UnityEngine.UI.ColorBlock: a Selectable's tints for its states.
using System;

namespace UnityEngine.UI
{
	/// <summary>
	/// Unity's ColorBlock also has disabledColor, colorMultiplier and fadeDuration; this stub
	/// doesn't.
	/// </summary>
	[Serializable]
	public struct ColorBlock
	{
		public Color normalColor;
		public Color highlightedColor;
		public Color pressedColor;

		public static ColorBlock defaultColorBlock
		{
			get
			{
				return new ColorBlock
				{
					normalColor = Color.white,
					highlightedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f, 1f),
					pressedColor = new Color(0.78431374f, 0.78431374f, 0.78431374f, 1f)
				};
			}
		}
	}
}
