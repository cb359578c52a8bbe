/*
 * Holds a public static string that serves as an event key for a share tap.
 */
namespace GameViews.Share {
	public static class Constants {
		public static string kEvent_GameDidTapShare = "GameDidTapShare";
	}
}
