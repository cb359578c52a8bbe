// Stand-in for UnityEngine.GUI: immediate-mode drawing; nothing is drawn, but the labels of the current frame's
// OnGUI pass are kept in drawnLabels (EngineLoop calls BeginFrame before the pass).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		public static readonly List<string> drawnLabels = new List<string>();

		public static void Label(Rect position, string text)
		{
			drawnLabels.Add(text);
		}

		/// <summary>Starts a new OnGUI pass: forgets the last pass's labels.</summary>
		public static void BeginFrame()
		{
			drawnLabels.Clear();
		}
	}
}
