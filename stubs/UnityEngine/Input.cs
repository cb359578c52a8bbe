// Stand-in for UnityEngine.Input: keyboard, mouse and axis state that the host feeds in with the
// Simulate* calls; the "this frame" edges (Down/Up) clear when EngineLoop ends the frame (EndFrame).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> _up = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> _releaseAtFrameEnd = new HashSet<KeyCode>();
		static readonly bool[] _mouseHeld = new bool[3];
		static readonly bool[] _mouseDown = new bool[3];
		static readonly bool[] _mouseUp = new bool[3];
		static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();

		public static Vector3 mousePosition { get; private set; }

		public static bool GetKey(KeyCode key) { return _held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return _up.Contains(key); }

		public static bool GetMouseButton(int button) { return _mouseHeld[button]; }
		public static bool GetMouseButtonDown(int button) { return _mouseDown[button]; }
		public static bool GetMouseButtonUp(int button) { return _mouseUp[button]; }

		/// <summary>The value the host last gave the axis with SimulateAxis (0 if never).</summary>
		public static float GetAxis(string axisName)
		{
			float value;
			return _axes.TryGetValue(axisName, out value) ? value : 0f;
		}

		/// <summary>The key goes down this frame and stays held until SimulateKeyUp.</summary>
		public static void SimulateKeyDown(KeyCode key)
		{
			if (_held.Add(key))
				_down.Add(key);
		}

		/// <summary>The key comes up this frame.</summary>
		public static void SimulateKeyUp(KeyCode key)
		{
			if (_held.Remove(key))
				_up.Add(key);
		}

		/// <summary>The key goes down this frame and comes up at its end (GetKeyUp the next frame).</summary>
		public static void SimulateKeyPress(KeyCode key)
		{
			SimulateKeyDown(key);
			_releaseAtFrameEnd.Add(key);
		}

		/// <summary>Moves the mouse to position and sets button (0 left, 1 right, 2 middle) down or up.</summary>
		public static void SimulateMouse(Vector2 position, int button, bool down)
		{
			mousePosition = position;
			if (down && !_mouseHeld[button])
				_mouseDown[button] = true;
			else if (!down && _mouseHeld[button])
				_mouseUp[button] = true;
			_mouseHeld[button] = down;
		}

		/// <summary>Sets the value GetAxis returns for the axis until it is set again.</summary>
		public static void SimulateAxis(string axisName, float value) { _axes[axisName] = value; }

		/// <summary>Ends the frame: this frame's Down/Up edges clear; keys pressed with SimulateKeyPress come up.</summary>
		public static void EndFrame()
		{
			_down.Clear();
			_up.Clear();
			for (int i = 0; i < 3; i++)
				_mouseDown[i] = _mouseUp[i] = false;
			foreach (KeyCode key in _releaseAtFrameEnd)
				if (_held.Remove(key))
					_up.Add(key);
			_releaseAtFrameEnd.Clear();
		}

		/// <summary>Forgets all input state (EngineLoop.Reset).</summary>
		public static void Reset()
		{
			_held.Clear();
			_down.Clear();
			_up.Clear();
			_releaseAtFrameEnd.Clear();
			_axes.Clear();
			for (int i = 0; i < 3; i++)
				_mouseHeld[i] = _mouseDown[i] = _mouseUp[i] = false;
			mousePosition = Vector3.zero;
		}
	}
}
