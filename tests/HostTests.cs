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
    }
}
