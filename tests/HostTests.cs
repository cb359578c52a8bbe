/*
 * Smoke tests of the host: one starts the game scene, checks that its root objects exist and that
 * ten frames move game time forward; the other builds the splash scene, checks it has loaded the
 * game views after half a second and is gone after two.
 */
using NUnit.Framework;
using UnityEngine;

namespace Tests
{
    public class HostTests
    {
        [Test]
        public void TheGameSceneBuildsAndRunsFrames()
        {
            GameScene.Start();
            Assert.IsNotNull(GameObject.Find("Game"));
            Assert.IsNotNull(GameObject.Find("GameData"));
            float before = Time.time;
            EngineLoop.RunFrames(10);
            Assert.Greater(Time.time, before);
        }

        [Test]
        public void TheSplashScreenLoadsTheGameSceneThenDestroysItself()
        {
            GameScene.Fresh();
            Host.Program.RegisterScenes();
            Host.SceneBuilder.BuildSplashScene();
            EngineLoop.RunFor(0.5f);
            Assert.IsNotNull(GameObject.Find("GameViews"));
            Assert.IsNotNull(GameObject.Find("Splash/Canvas/SplashScreen"));

            EngineLoop.RunFor(1.5f);
            Assert.IsNull(GameObject.Find("Splash"));
        }
    }
}
