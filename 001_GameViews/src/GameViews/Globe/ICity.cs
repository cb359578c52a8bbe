using GameResources.MapData;
using UnityEngine;

namespace GameViews.Globe
{
	/// <summary>
	/// A city on the globe (as City is).
	/// </summary>
	public interface ICity
	{
		ICityInfo cityInfo { get; }
		bool isSelected { get; }
		bool isHovered { get; }
		GameObject GetGameObject();
	}
}
