// Stand-in for UnityEngine.Screen: a virtual screen of the size the host sets (default 1280x720); nothing is shown.
namespace UnityEngine
{
	public static class Screen
	{
		/// <summary>Settable by the host.</summary>
		public static int width { get; set; } = 1280;
		/// <summary>Settable by the host.</summary>
		public static int height { get; set; } = 720;
		/// <summary>Unknown, as the engine reports it when the display gives none.</summary>
		public static float dpi { get; set; }
		public static bool fullScreen { get; set; }

		public static Resolution currentResolution
		{
			get { return new Resolution { width = width, height = height, refreshRate = 60 }; }
		}

		/// <summary>The modes the virtual display offers: a few common sizes and the current one.</summary>
		public static Resolution[] resolutions
		{
			get
			{
				var sizes = new[] { 1024, 768, 1280, 720, 1366, 768, 1600, 900, 1920, 1080 };
				var list = new System.Collections.Generic.List<Resolution>();
				for (int i = 0; i < sizes.Length; i += 2)
					list.Add(new Resolution { width = sizes[i], height = sizes[i + 1], refreshRate = 60 });
				if (!list.Exists(r => r.width == width && r.height == height))
					list.Add(currentResolution);
				list.Sort((a, b) => a.width != b.width ? a.width.CompareTo(b.width) : a.height.CompareTo(b.height));
				return list.ToArray();
			}
		}

		public static void SetResolution(int newWidth, int newHeight, bool newFullScreen)
		{
			width = newWidth;
			height = newHeight;
			fullScreen = newFullScreen;
		}
	}
}
