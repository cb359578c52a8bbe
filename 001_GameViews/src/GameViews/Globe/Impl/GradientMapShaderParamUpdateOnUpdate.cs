using GameViews.Globe;
using GameViews.Globe.Impl;
using UnityEngine;

/// <summary>
/// GradientMapShaderParamUpdateOnUpdate.cs
/// 
/// A script which forces an update of the gradient map shader parameters if the method is available
/// on any of the components on the game object to which this script is attached.
/// </summary>
namespace GameViews.Globe.Impl {
    public class GradientMapShaderParamUpdateOnUpdate : GradientMapShaderParamUpdaterBase {
        //
        // MonoBehaviour interface
        //
        
        public void Update() {
            // Runs once per frame, whatever the number of cameras rendering.
            UpdateShaderParameters();
        }
    }
}
