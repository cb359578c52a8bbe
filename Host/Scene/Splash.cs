// Host: the splash scene, the game's first: the SplashScreen object over its canvas and animator.
using UnityEngine;

namespace Host
{
    public static partial class SceneBuilder
    {
        /// <summary>The first scene: the splash screen fades in ("Show" set, as its controller starts), loads "Game" and destroys itself.</summary>
        public static void BuildSplashScene()
        {
            var root = NewInactive("Splash");
            NewChild(NewCanvas(root, "Canvas"), "SplashScreen").AddComponent<Animator>().SetBool("Show", true);
            root.AddComponent<SplashScreen>();
            root.SetActive(true);
        }
    }
}
