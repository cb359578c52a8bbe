// Runs the in-game tests (Testomatic components) of the unit-test and game-test scenes through Host's test driver.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using UnityEngine;

namespace Tests
{
    public class TestomaticTests
    {
        [Test]
        public void UnitTestSceneComponentsAllPassAndResultsAreWritten()
        {
            // A new folder for each run means result files left by an earlier run cannot be read
            // as this run's results. The game's data path is pointed inside the same folder.
            string folder = Path.Combine(Path.GetTempPath(), "testomatic-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(folder, "data"));
            // The engine is reset and the scenes registered again before each driver run.
            EngineLoop.Reset();
            Host.Program.RegisterScenes();
            string json = Path.Combine(folder, "results.json"), xml = Path.Combine(folder, "results.xml"), nUnit = Path.Combine(folder, "results.nunit.xml");

            int? exitCode = Host.TestDriver.TryRun(new[] { "-runtests", "-scene", "UnitTests", "-jsonResults", json,
                "-xmlResults", xml, "-nUnitResults", nUnit, "-testRunTimeout", "60", "-exit" });

            // The JSONPath "$..tests[*]" takes every element of every "tests" array at any depth.
            // Keying by name makes a duplicate test name throw. Each value joins state, reason and
            // location, so a failure message shows why and where the test failed.
            var tests = JObject.Parse(File.ReadAllText(json)).SelectTokens("$..tests[*]")
                .ToDictionary(test => (string)test["name"], test => (string)test["state"] + ": " + (string)test["reason"] + " " + (string)test["location"]);
            Assert.That(tests.Keys, Is.EquivalentTo(new[] { "Time_Tests", "Save_Tests", "UserDataUtils_Tests", "Random_Tests",
                "Transform3_Tests", "FloatFeedSmoother_Tests", "Vector2Utils_Tests", "TextGeneration_Test" }));
            // Any test whose state does not begin with "Passed" is listed in the failure.
            Assert.That(tests.Where(test => !test.Value.StartsWith("Passed")), Is.Empty);
            Assert.That(exitCode, Is.EqualTo(0));
            // The XML and NUnit result files must be written as well as the JSON one.
            Assert.That(File.Exists(xml) && File.Exists(nUnit));
        }

        [Test]
        public void GameTestSceneComponentsAllPass()
        {
            string folder = Path.Combine(Path.GetTempPath(), "testomatic-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(folder, "data"));
            EngineLoop.Reset();
            Host.Program.RegisterScenes();
            string json = Path.Combine(folder, "results.json");

            int? exitCode = Host.TestDriver.TryRun(new[] { "-runtests", "-scene", "GameTests", "-jsonResults", json,
                "-xmlResults", Path.Combine(folder, "results.xml"), "-nUnitResults", Path.Combine(folder, "results.nunit.xml"), "-testRunTimeout", "60", "-exit" });

            var tests = JObject.Parse(File.ReadAllText(json)).SelectTokens("$..tests[*]")
                .ToDictionary(test => (string)test["name"], test => (string)test["state"] + ": " + (string)test["reason"] + " " + (string)test["location"]);
            // Exactly these two components must be found in the game-test scene.
            Assert.That(tests.Keys, Is.EquivalentTo(new[] { "GlobeView_Tests", "Teltedor.Test.Teltedor_Test" }));
            Assert.That(tests.Where(test => !test.Value.StartsWith("Passed")), Is.Empty);
            Assert.That(exitCode, Is.EqualTo(0));
        }

        [Test]
        public void ARunThatLoadsNoSceneOrFindsNoTestFails()
        {
            string folder = Path.Combine(Path.GetTempPath(), "testomatic-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(folder, "data"));
            string[] results = { "-jsonResults", Path.Combine(folder, "r.json"), "-xmlResults", Path.Combine(folder, "r.xml"), "-nUnitResults", Path.Combine(folder, "r.nunit.xml") };
            // Two failing runs are tried: a scene that does not exist, and a real scene whose
            // -gameObject filter matches nothing. Each must return exit code 1, and the run's
            // second argument names the failing case in the message.
            foreach (string[] run in new[] { new[] { "-scene", "NoSuchScene" }, new[] { "-scene", "UnitTests", "-gameObject", "NoSuchObject" } })
            {
                EngineLoop.Reset();
                Host.Program.RegisterScenes();
                Assert.That(Host.TestDriver.TryRun(new[] { "-runtests" }.Concat(run).Concat(results).ToArray()), Is.EqualTo(1), run[1]);
            }
        }
    }
}
