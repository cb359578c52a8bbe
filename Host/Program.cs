// Host: the start. Does the engine's part and no more: builds the scene in code, runs the frame loop,
// and takes typed commands on standard input (the game's debug console commands, or the host's own
// input commands standing in for the mouse, keyboard and screen).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            RegisterScenes();
            int? testExitCode = TestDriver.TryRun(args);
            if (testExitCode.HasValue)
                return testExitCode.Value;

            SceneBuilder.BuildGameScene();

            var lines = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                    lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true };
            reader.Start();

            while (!EngineLoop.quitRequested)
            {
                if (lines.TryTake(out string line, TimeSpan.FromSeconds(EngineLoop.frameTime)))
                {
                    if (!RunLine(line))
                        break;
                }
                else if (lines.IsCompleted)
                {
                    break;
                }
                EngineLoop.Step();
            }
            return EngineLoop.exitCode;
        }

        /// <summary>The scenes that Application.LoadLevel can set up.</summary>
        public static void RegisterScenes()
        {
            Application.sceneBuilders["Game"] = SceneBuilder.BuildGameScene;
            Application.sceneBuilders["UnitTests"] = SceneBuilder.BuildUnitTestScene;
        }

        /// <summary>Runs one typed line; false when it asks to quit.</summary>
        public static bool RunLine(string line)
        {
            line = line.Trim();
            if (line.Length == 0)
                return true;
            string[] words = line.Split(new[] { ' ' }, 2);
            string rest = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "quit":
                    return false;
                case "wait":
                    EngineLoop.RunFor(float.Parse(rest, CultureInfo.InvariantCulture));
                    return true;
                case "key":
                    Input.SimulateKeyPress((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
                    return true;
                case "click":
                    Click(rest);
                    return true;
                case "show":
                    Show();
                    return true;
                default:
                    Opencoding.CommandHandlerSystem.CommandHandlers.RunCommandLine(line);
                    return true;
            }
        }

        /// <summary>Delivers a click to the active object at the given path, as the mouse would.</summary>
        public static void Click(string path)
        {
            GameObject target = GameObject.Find(path);
            if (target == null)
            {
                Console.WriteLine("No active object at " + path);
                return;
            }
            if (!PointerInput.Click(target))
                Console.WriteLine("Nothing takes a click at " + path);
        }

        /// <summary>Prints the active views and the texts they show.</summary>
        public static void Show()
        {
            foreach (GameObject root in new[] { SceneBuilder.viewsRoot })
            {
                if (root == null)
                    continue;
                foreach (Transform view in root.transform)
                {
                    if (!view.gameObject.activeInHierarchy)
                        continue;
                    var texts = view.GetComponentsInChildren<Text>(false)
                        .Select(t => t.text)
                        .Where(t => !string.IsNullOrEmpty(t));
                    Console.WriteLine("[" + view.name + "] " + string.Join(" | ", texts));
                }
            }
            foreach (string label in GUI.drawnLabels)
                Console.WriteLine("[GUI] " + label);
        }
    }
}
