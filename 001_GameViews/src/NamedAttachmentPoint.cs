/*
 * Serializable pair linking a name to an attachment transform.
 */
using UnityEngine;

[System.Serializable]
public class NamedAttachmentPoint {
	public string name;
	public Transform attachmentPoint;
}
