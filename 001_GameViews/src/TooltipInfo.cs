using UnityEngine;

/// <summary>
/// The tooltip text of the object it sits on.
/// </summary>
public class TooltipInfo : MonoBehaviour
{
	public string content;
}
