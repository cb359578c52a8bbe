// Host: runs the in-game tests (Testomatic) when the command line asks for them, e.g. "-runtests -scene UnitTests -exit".
using Testomatic;
using UnityEngine;

namespace Host
{
    public static class TestDriver
    {
        /// <summary>
        /// With "-runtests" among the arguments: runs frames until Testomatic's command-line run ends
        /// (it loads the scene through the builders that Program.RegisterScenes registered) and returns its exit code
        /// (0 when every test passed or was disabled, else 1, also when no test was found). Without it: null, nothing is
        /// done.
        /// </summary>
        public static int? TryRun(string[] args)
        {
            Application.SetCommandLineArgs(args);
            if (!CommandLineTestRunner.ParseCommandLine(Application.GetCommandLineArgs()))
            {
                return null;
            }

            var runner = new GameObject("Testomatic").AddComponent<CommandLineTestRunner>();
            while (!runner.isFinished && !EngineLoop.quitRequested)
            {
                EngineLoop.Step();
            }
            return runner.exitCode;
        }
    }
}
