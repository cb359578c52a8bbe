// Stand-in for Unity's RuntimePlatform (the values the game compares against, plus Linux/OSX players).
namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		LinuxPlayer = 13,
	}
}
