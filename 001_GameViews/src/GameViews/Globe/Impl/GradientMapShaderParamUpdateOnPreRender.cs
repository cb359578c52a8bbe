using GameViews.Globe;
using GameViews.Globe.Impl;
using UnityEngine;

/// <summary>
/// GradientMapShaderParamUpdateOnPreRender.cs
/// 
/// Script to be attached to a camera: when that camera is rendering, a OnPreRender will be called. This can then be gaurded against competing camera effects
/// such as camera effect-like landmark dots and UI elements.
/// </summary>
namespace GameViews.Globe.Impl {
    public class GradientMapShaderParamUpdateOnPreRender : GradientMapShaderParamUpdaterBase {
        //
        // MonoBehaviour interface
        //
        
        public void OnPreRender() {
            // OnPreRender is called for every camera, so the update runs only when this object's
            // own camera is rendering.
            if(Camera.current == GetComponent<Camera>()) {
                UpdateShaderParameters();
            }
        }
    }
}
