/// <summary>
/// Lists the three smoothing choices, Auto, Linear and Smooth, for animation curves.
/// </summary>
public enum AnimationCurveSmoothingType
{
	Auto,
	Linear,
	Smooth
}
