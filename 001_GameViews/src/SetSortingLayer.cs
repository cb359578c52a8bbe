/*
 * On awake, assigns the named sorting layer to this object's mesh renderer; an empty name changes
 * nothing.
 */
using System;

using UnityEngine;

public class SetSortingLayer : MonoBehaviour {
	public string sortingLayerName = String.Empty;
	
	void Awake () {
		
		if (!String.IsNullOrEmpty (sortingLayerName)) {
			MeshRenderer renderer = GetComponent <MeshRenderer> ();
			renderer.sortingLayerName = sortingLayerName;
		}
	}
}
