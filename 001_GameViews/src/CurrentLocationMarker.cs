/*
 * Empty Unity component whose Start and Update do nothing.
 */
using GameViews.Globe.Impl;
using UnityEngine;



public class CurrentLocationMarker : MonoBehaviour
{
	void Start ()
	{   
	}
   	
	void Update ()
	{
	}
}
