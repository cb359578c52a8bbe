// Stand-in for UnityEngine.QualitySettings: keeps the vertical sync setting.
namespace UnityEngine
{
	public static class QualitySettings
	{
		public static int vSyncCount { get; set; } = 1;
	}
}
