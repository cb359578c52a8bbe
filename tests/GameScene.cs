// Test helper: builds the program's scene through Host's own scene builder, with its data in a fresh folder.
using System;
using System.IO;
using UnityEngine;

namespace Tests
{
    public static class GameScene
    {
        /// <summary>Clears the engine, points the saved data at a new temporary folder and builds the game's scene.</summary>
        public static void Start(float seconds = 1f)
        {
            Fresh();
            Host.Program.RegisterScenes();
            Host.SceneBuilder.BuildGameScene();
            EngineLoop.RunFor(seconds);
        }

        /// <summary>Clears the engine and the saved data, without building anything.</summary>
        public static string Fresh()
        {
            EngineLoop.Reset();
            string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataPath);
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
            return dataPath;
        }

        /// <summary>Runs frames until the condition holds, giving the Parse calls on worker threads real time.</summary>
        public static void WaitFor(Func<bool> condition, double seconds = 20)
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            while (!condition() && watch.Elapsed.TotalSeconds < seconds)
            {
                EngineLoop.Step();
                System.Threading.Thread.Sleep(1);
            }
            NUnit.Framework.Assert.IsTrue(condition());
        }

        /// <summary>Stops the game and builds it again over the same saved data, as a second start does.</summary>
        public static void Restart(float seconds = 1f)
        {
            EngineLoop.Reset();
            Host.SceneBuilder.BuildGameScene();
            EngineLoop.RunFor(seconds);
        }
    }
}
