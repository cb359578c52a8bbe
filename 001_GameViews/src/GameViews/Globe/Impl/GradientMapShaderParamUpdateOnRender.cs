using GameViews.Globe;
using GameViews.Globe.Impl;
using UnityEngine;

/// <summary>
/// GradientMapShaderParamUpdateOnRender.cs
/// 
/// A script which forces an update of the gradient map shader parameters if the method is available
/// on any of the components on the game object to which this script is attached.
/// </summary>
namespace GameViews.Globe.Impl {
    public class GradientMapShaderParamUpdateOnRender : GradientMapShaderParamUpdaterBase {
        //
        // MonoBehaviour interface
        //
        
        public void OnWillRenderObject() {
            // Called once for each camera that will render this object, so parameters can be
            // updated several times per frame.
            UpdateShaderParameters();
        }
    }
}
