namespace Testomatic
{

using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/**
 * Runs the tests that the command line asks for:
 *   -runtests [-scene Name] [-gameObject Name] [-xmlResults File] [-jsonResults File] [-nUnitResults File]
 *   [-defaultPerTestTimeout Seconds] [-testRunTimeout Seconds] [-exit]
 * It loads the scene, finds its tests (under the named game object only, if one is given), updates the TestRunner
 * each frame, cancels the run when its timeout passes, writes the results files (by default
 * TestResults/<scene>.xml, .json and .nunit.xml), logs "N passed, N failed" and, with -exit, quits with exit
 * code 1 when any test neither passed nor was disabled, or when no test was found.
 */
public class CommandLineTestRunner : MonoBehaviour
{
	private float m_runStartTime;

	public bool isFinished { get; private set; }

	public int exitCode { get; private set; }

	/**
	 * Fills CommandLineSettings from the arguments (names are case-insensitive, unknown ones are ignored) and
	 * returns whether "-runtests" was among them.
	 */
	public static bool ParseCommandLine(string[] args)
	{
		// A new instance replaces the singleton, so settings of an earlier parse don't carry over.
		ScriptableObject.CreateInstance<CommandLineSettings>();

		for (int i = 0; i < args.Length; i++)
		{
			string value = i + 1 < args.Length ? args[i + 1] : null;
			switch (args[i].TrimStart('-').ToLowerInvariant())
			{
				case "runtests": CommandLineSettings.shouldRunTests = true; continue;
				case "exit": CommandLineSettings.shouldExitWhenFinished = true; continue;
				case "scene": CommandLineSettings.sceneName = value; break;
				case "gameobject": CommandLineSettings.gameObjectName = value; break;
				case "xmlresults": CommandLineSettings.xmlResultsFileName = value; break;
				case "jsonresults": CommandLineSettings.jsonResultsFileName = value; break;
				case "nunitresults": CommandLineSettings.nUnitResultsFileName = value; break;
				case "defaultpertesttimeout": CommandLineSettings.defaultPerTestTimeout = float.Parse(value, CultureInfo.InvariantCulture); break;
				case "testruntimeout": CommandLineSettings.testRunTimeout = float.Parse(value, CultureInfo.InvariantCulture); break;
				default: continue;
			}
			i++;
		}

		string defaultName = Path.Combine("TestResults", string.IsNullOrEmpty(CommandLineSettings.sceneName) ? "Scene" : CommandLineSettings.sceneName);
		CommandLineSettings.xmlResultsFileName = CommandLineSettings.xmlResultsFileName ?? defaultName + ".xml";
		CommandLineSettings.jsonResultsFileName = CommandLineSettings.jsonResultsFileName ?? defaultName + ".json";
		CommandLineSettings.nUnitResultsFileName = CommandLineSettings.nUnitResultsFileName ?? defaultName + ".nunit.xml";
		return CommandLineSettings.shouldRunTests;
	}

	private void Start()
	{
		DontDestroyOnLoad(gameObject);

		// Actions queued by tests of an earlier scene must not run in this run.
		TestRunner.ClearInitialActions();
		Application.LoadLevel(CommandLineSettings.sceneName);

		GameObjectRef[] gameObjectFilter = null;
		if (!string.IsNullOrEmpty(CommandLineSettings.gameObjectName))
		{
			GameObject filterGameObject = GameObject.Find(CommandLineSettings.gameObjectName);
			gameObjectFilter = filterGameObject != null ? new GameObjectRef[] { GameObjectRef.Create(filterGameObject) } : new GameObjectRef[0];
		}

		// The scene's tests have woken already, so starting the run hands them their results.
		TestSceneDesc testSceneDesc = TestFinder.FindCurrentSceneTests(CommandLineSettings.sceneName ?? string.Empty, gameObjectFilter);
		TestRunner.GetOrCreate().RunTests(testSceneDesc);
		m_runStartTime = Time.unscaledTime;
	}

	private void Update()
	{
		TestRunner testRunner = TestRunner.instance;
		if (isFinished || testRunner == null)
		{
			return;
		}

		testRunner.Update();
		if (testRunner.isRunningTests && CommandLineSettings.testRunTimeout >= 0.0f && Time.unscaledTime - m_runStartTime >= CommandLineSettings.testRunTimeout)
		{
			Debug.Log("Testomatic: test run timeout of " + CommandLineSettings.testRunTimeout + " seconds reached, cancelling the tests still to finish.");
			testRunner.CancelTests();
		}

		if (!testRunner.isRunningTests)
		{
			Finish(testRunner.testResult);
		}
	}

	private void Finish(TestSceneResult result)
	{
		isFinished = true;

		result.ForEachComponentResult(componentResult =>
		{
			Debug.Log("Testomatic: " + componentResult.testState + ": " + componentResult.resultFullDescription
				+ (componentResult.testState != TestState.Passed ? " At: " + componentResult.testCompletionFileLine.refString : string.Empty));
		});

		uint numPassed = result.GetNumTestsInState(TestState.Passed);
		uint numDisabled = result.GetNumTestsInState(TestState.Disabled);
		uint numFailed = result.testSceneDesc.numTests - numPassed - numDisabled;

		string json = ToJson(result).ToString();
		WriteFile(CommandLineSettings.jsonResultsFileName, json);
		WriteFile(CommandLineSettings.xmlResultsFileName, JsonConvert.DeserializeXNode(json, "TestResults").ToString());
		WriteFile(CommandLineSettings.nUnitResultsFileName, ToNUnitXml(result, numPassed, numFailed, numDisabled).ToString());

		Debug.Log(numPassed + " passed, " + numFailed + " failed");

		exitCode = numFailed > 0 || result.testSceneDesc.numTests == 0 ? 1 : 0;
		if (CommandLineSettings.shouldExitWhenFinished)
		{
			Application.Quit(exitCode);
		}
	}

	private static void WriteFile(string fileName, string contents)
	{
		string folder = Path.GetDirectoryName(Path.GetFullPath(fileName));
		Directory.CreateDirectory(folder);
		File.WriteAllText(fileName, contents);
	}

	/**
	 * The result tree: the scene, its game objects and their tests, each with its state and duration.
	 */
	private static JObject ToJson(TestSceneResult result)
	{
		return new JObject {
			{ "name", result.testSceneDesc.descName },
			{ "state", result.testState.ToString() },
			{ "durationInSeconds", result.testDurationInSeconds },
			{ "gameObjects", new JArray(result.testGameObjectResults.Select(ToJson)) },
		};
	}

	private static JObject ToJson(TestGameObjectResult result)
	{
		return new JObject {
			{ "name", result.testGameObjectDesc.descFullName },
			{ "state", result.testState.ToString() },
			{ "durationInSeconds", result.testDurationInSeconds },
			{ "gameObjects", new JArray(result.testGameObjectResults.Select(ToJson)) },
			{ "tests", new JArray(result.testComponentResults.Select(ToJson)) },
		};
	}

	private static JObject ToJson(TestComponentResult result)
	{
		return new JObject {
			{ "name", result.testComponentDesc.descName },
			{ "fullName", result.testComponentDesc.descFullName },
			{ "guid", result.guid.ToString() },
			{ "state", result.testState.ToString() },
			{ "reason", result.resultDescription },
			{ "location", result.testCompletionFileLine.refString },
			{ "durationInSeconds", result.testDurationInSeconds },
		};
	}

	/**
	 * NUnit 3's result format: one suite for the scene with one test case per test; Disabled tests are skipped,
	 * and every other state but Passed is a failure.
	 */
	private static XElement ToNUnitXml(TestSceneResult result, uint numPassed, uint numFailed, uint numDisabled)
	{
		Func<XAttribute[]> counts = () => new XAttribute[] {
			new XAttribute("result", numFailed > 0 ? "Failed" : "Passed"), new XAttribute("total", numPassed + numFailed + numDisabled),
			new XAttribute("passed", numPassed), new XAttribute("failed", numFailed), new XAttribute("skipped", numDisabled),
			new XAttribute("duration", result.testDurationInSeconds),
		};
		XElement suite = new XElement("test-suite", new XAttribute("type", "TestSuite"), new XAttribute("id", result.guid),
			new XAttribute("name", result.testSceneDesc.descName), new XAttribute("fullname", result.testSceneDesc.descName), counts());
		result.ForEachComponentResult(componentResult =>
		{
			TestState state = componentResult.testState;
			XElement testCase = new XElement("test-case", new XAttribute("id", componentResult.guid),
				new XAttribute("name", componentResult.testComponentDesc.descName), new XAttribute("fullname", componentResult.testComponentDesc.descFullName),
				new XAttribute("result", state == TestState.Passed ? "Passed" : state == TestState.Disabled ? "Skipped" : "Failed"),
				new XAttribute("duration", componentResult.testDurationInSeconds));
			if (state != TestState.Passed)
			{
				testCase.Add(new XElement(state == TestState.Disabled ? "reason" : "failure",
					new XElement("message", new XCData(state + ": " + componentResult.resultDescription)),
					new XElement("stack-trace", new XCData(componentResult.testCompletionFileLine.refString))));
			}
			suite.Add(testCase);
		});
		return new XElement("test-run", new XAttribute("id", "0"), new XAttribute("testcasecount", numPassed + numFailed + numDisabled), counts(), suite);
	}
}

} // namespace Testomatic
