/// <summary>
/// Reports the app version as major and minor numbers, long, float, string and build type.
/// </summary>
public interface IVersionNumber
{
	uint majorVersionNumber { get; }
	uint minorVersionNumber { get; }
	BuildType buildType { get; }
	long versionNumberInt { get; }
	float versionNumberFloat { get; }
	string versionNumberString { get; }
}

public enum BuildType
{
	Standard, Steam, GoGGalaxy,
}
