using UnityEngine;

/// <summary>
/// The version of the running build, set in the inspector: "major.minor".
/// </summary>
public class VersionNumber : MonoBehaviour, IVersionNumber
{
	public uint major = 1;
	public uint minor = 0;
	public BuildType build = BuildType.Standard;

	public uint majorVersionNumber { get { return major; } }
	public uint minorVersionNumber { get { return minor; } }
	public BuildType buildType { get { return build; } }
	/// <summary>
	/// Major times a thousand plus minor, e.g. 1.2 gives 1002.
	/// </summary>
	public long versionNumberInt { get { return major * 1000L + minor; } }
	/// <summary>
	/// Major plus minor in thousandths, e.g. 1.2 gives 1.002.
	/// </summary>
	public float versionNumberFloat { get { return versionNumberInt / 1000f; } }
	public string versionNumberString { get { return major + "." + minor; } }
	public string version { get { return versionNumberString; } }
}
