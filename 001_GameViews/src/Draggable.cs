using UnityEngine;

/// <summary>
/// Eases its object towards a target position: the target is set each frame
/// (SetDragTargetPosition), then UpdateDrag moves the object a share of the way there.
/// </summary>
public class Draggable : MonoBehaviour
{
	/// <summary>
	/// The share of the remaining distance covered per second.
	/// </summary>
	public float followSpeed = 15f;

	Vector3 _targetPosition;

	public void SetDragTargetPosition(Vector3 targetPosition)
	{
		_targetPosition = targetPosition;
	}

	public void UpdateDrag()
	{
		transform.position = Vector3.Lerp(transform.position, _targetPosition, Mathf.Clamp01(followSpeed * Time.deltaTime));
	}
}
