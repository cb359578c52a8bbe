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

            SceneBuilder.BuildSplashScene();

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
            Application.sceneBuilders["GameTests"] = SceneBuilder.BuildGameTestScene;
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
                case "wheel":
                    Input.SimulateAxis("Mouse ScrollWheel", float.Parse(rest, CultureInfo.InvariantCulture));
                    EngineLoop.Step();
                    Input.SimulateAxis("Mouse ScrollWheel", 0f);
                    return true;
                case "click":
                    Click(rest);
                    return true;
                case "press":
                    GameObject pressed = MouseDownAt(rest);
                    if (pressed != null)
                        PointerInput.Press(pressed);
                    return true;
                case "release":
                    if (MouseDownAt(rest) != null)
                    {
                        EngineLoop.RunFor(0.5f);
                        Input.SimulateMouse(Input.mousePosition, 0, false);
                        PointerInput.Release();
                    }
                    return true;
                case "show":
                    Show();
                    return true;
                default:
                    Opencoding.CommandHandlerSystem.CommandHandlers.RunCommandLine(line);
                    return true;
            }
        }

        /// <summary>
        /// Delivers a click to the active object at the given path, as the mouse would: the mouse goes to where the
        /// object stands on the screen and its button goes down and up there for a frame (the game's own input sees
        /// it, e.g. a click on the globe), then the object's pointer handlers get the click.
        /// </summary>
        public static void Click(string path)
        {
            GameObject target = MouseDownAt(path);
            if (target == null)
                return;
            Input.SimulateMouse(Input.mousePosition, 0, false);
            EngineLoop.Step();
            if (!PointerInput.Click(target))
                Console.WriteLine("Nothing takes a click at " + path);
        }

        /// <summary>
        /// Moves the mouse to where the active object at the given path stands on the screen, lets a frame pass
        /// there (the mouse enters what it is over), then its button is down there (held if it was already); the
        /// object, or null.
        /// </summary>
        public static GameObject MouseDownAt(string path)
        {
            GameObject target = GameObject.Find(path);
            if (target == null)
            {
                Console.WriteLine("No active object at " + path);
                return null;
            }
            Canvas canvas = target.GetComponentInParent<Canvas>();
            Vector3 position = target.transform.position;
            if (canvas == null)
                position = Camera.main.WorldToScreenPoint(position);
            else if (canvas.renderMode == RenderMode.ScreenSpaceCamera && canvas.worldCamera != null)
                position = canvas.worldCamera.WorldToScreenPoint(position);
            Input.SimulateMouse(position, 0, Input.GetMouseButton(0));
            EngineLoop.Step();
            Input.SimulateMouse(position, 0, true);
            return target;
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
                    if (!texts.Any() && view.GetComponentInChildren<GameViews.IShowHideView>() == null)
                        continue;
                    Console.WriteLine("[" + view.name + "] " + string.Join(" | ", texts));
                }
            }
            foreach (string label in GUI.drawnLabels)
                Console.WriteLine("[GUI] " + label);
        }
    }
}
