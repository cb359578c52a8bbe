namespace Testomatic
{

using UnityEngine;

/**
 * This class is actually a utility wrapper around a scriptable object singleton, for storing persistent test parameters as set by the command line.
 */
[System.Serializable]
public class CommandLineSettings : ScriptableObject 
{
	[SerializeField]
	private bool m_shouldRunTests;

	[SerializeField]
	private string m_sceneName;

	[SerializeField]
	private string m_gameObjectName;

	[SerializeField]
	private string m_xmlResultsFileName;

	[SerializeField]
	private string m_jsonResultsFileName;

	[SerializeField]
	private string m_nUnitResultsFileName;

	/// <summary>
	/// Negative means no default. TimeoutSpecifier enables only for values of zero or more, so 0
	/// times a test out on its first check.
	/// </summary>
	[SerializeField]
	private float m_defaultPerTestTimeout = -1f;

	/// <summary>
	/// Starts at -1, the same no-timeout value used for the per-test default.
	/// </summary>
	[SerializeField]
	private float m_testRunTimeout = -1f;

	[SerializeField]
	private bool m_shouldExitWhenFinished;
	
	private static CommandLineSettings ms_instance = null;

	/// <summary>
	/// Runs inside ScriptableObject.CreateInstance, so every created instance becomes the
	/// singleton. HideAndDontSave keeps it hidden, unsaved and safe from
	/// Resources.UnloadUnusedAssets.
	/// </summary>
	private CommandLineSettings()
	{
		hideFlags = HideFlags.HideAndDontSave;
		ms_instance = this;
	}

	/**
	 * Whether the "runtests" command line arg was passed in.
	 */
	public static bool shouldRunTests
	{
		get
		{
			return instance.m_shouldRunTests;
		}
		
		set
		{
			instance.m_shouldRunTests = value;
		}
	}

	/**
	 * Name of scene to load. Empty string is the same as calling Application.LoadLevel with null.
	 */
	public static string sceneName
	{
		get
		{
			return instance.m_sceneName;
		}

		set
		{
			instance.m_sceneName = value;
		}
	}

	/**
	 * Given GameObject to test. Empty string means "all against the scene
	 */
	public static string gameObjectName
	{
		get
		{
			return instance.m_gameObjectName;
		}
		
		set
		{
			instance.m_gameObjectName = value;
		}
	}

	/**
	 * Where to save xml results.
	 */
	public static string xmlResultsFileName
	{
		get
		{
			return instance.m_xmlResultsFileName;
		}
		
		set
		{
			instance.m_xmlResultsFileName = value;
		}
	}

	/**
	 * Where to save json results.
	 */
	public static string jsonResultsFileName
	{
		get
		{
			return instance.m_jsonResultsFileName;
		}
		
		set
		{
			instance.m_jsonResultsFileName = value;
		}
	}

	/**
	 * Where to save NUnit results.
	 */
	public static string nUnitResultsFileName
	{
		get
		{
			return instance.m_nUnitResultsFileName;
		}
		
		set
		{
			instance.m_nUnitResultsFileName = value;
		}
	}

	/**
	 * Default per test timeout (-1: no default timeout). Tests can define their own timeout.
	 */
	public static float defaultPerTestTimeout
	{
		get
		{
			return instance.m_defaultPerTestTimeout;
		}
		
		set
		{
			instance.m_defaultPerTestTimeout = value;
		}
	}

	/**
	 * Default timeout for the entire test run.
	 */
	public static float testRunTimeout
	{
		get
		{
			return instance.m_testRunTimeout;
		}
		
		set
		{
			instance.m_testRunTimeout = value;
		}
	}

	/**
	 * Whether "exit" command line argument was passed by the command line.
	 */
	public static bool shouldExitWhenFinished
	{
		get
		{
			return instance.m_shouldExitWhenFinished;
		}
		
		set
		{
			instance.m_shouldExitWhenFinished = value;
		}
	}

	public static CommandLineSettings instance
	{
		get
		{
			// Unity's == also treats a destroyed instance as null, so a destroyed singleton is
			// replaced on the next access.
			if (ms_instance == null)
			{
				ms_instance = ScriptableObject.CreateInstance<CommandLineSettings>();
			}

			InternalAssert.Assert(ms_instance != null);
			return ms_instance;
		}
	}
}

} // namespace Testomatic
