// Stand-in for UnityEngine.Animator: parameters by name or hash, and the views' show/hide controller on layer 0:
// with bool "Show" set it goes Hidden -> Show -> Shown, when cleared Shown -> Hide -> Hidden, each Show/Hide taking
// clipLength seconds / speed ("Show Instantly" jumps straight to Shown). It advances once a frame, in unscaled
// time (views show and hide while the game is paused), after Update.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		const string kHidden = "Hidden", kShow = "Show", kShown = "Shown", kHide = "Hide";
		static readonly int kShowHash = StringToHash("Show");
		static readonly int kShowInstantlyHash = StringToHash("Show Instantly");

		readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();
		/// <summary>Set triggers stay pending: no transition of this controller consumes one.</summary>
		readonly HashSet<int> _triggers = new HashSet<int>();
		string _state = kHidden;
		float _normalizedTime;

		/// <summary>Seconds the Show and Hide states take at speed 1.</summary>
		public float clipLength = 0.25f;

		public float speed = 1f;

		public int layerCount
		{
			get { return 1; }
		}

		/// <summary>A stable hash of the name (FNV-1a of its UTF-8 bytes).</summary>
		public static int StringToHash(string name)
		{
			unchecked
			{
				uint hash = 2166136261;
				foreach (byte b in Encoding.UTF8.GetBytes(name))
					hash = (hash ^ b) * 16777619;
				return (int)hash;
			}
		}

		public bool GetBool(string name) { return GetBool(StringToHash(name)); }
		public bool GetBool(int id) { return _bools.TryGetValue(id, out bool value) && value; }
		public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
		public void SetBool(int id, bool value) { _bools[id] = value; }

		public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
		public void SetTrigger(int id) { _triggers.Add(id); }
		public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
		public void ResetTrigger(int id) { _triggers.Remove(id); }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo(_state, _normalizedTime);
		}

		/// <summary>Never: this controller changes state at once, without blending.</summary>
		public bool IsInTransition(int layerIndex)
		{
			return false;
		}

		/// <summary>Advances every active, enabled animator by the frame's time (EngineLoop).</summary>
		internal static void AdvanceAll(float deltaTime)
		{
			foreach (Animator animator in Object.FindObjectsOfType<Animator>())
				if (animator.isActiveAndEnabled)
					animator.Advance(deltaTime);
		}

		void Advance(float deltaTime)
		{
			bool show = GetBool(kShowHash);
			_normalizedTime += clipLength > 0f ? deltaTime * speed / clipLength : float.PositiveInfinity;
			switch (_state)
			{
				case kHidden:
					if (show)
						Enter(GetBool(kShowInstantlyHash) ? kShown : kShow, 0f);
					break;
				case kShow:
					if (!show)
						Enter(kHide, Math.Max(0f, 1f - _normalizedTime));
					else if (_normalizedTime >= 1f)
						Enter(kShown, 0f);
					break;
				case kShown:
					if (!show)
						Enter(kHide, 0f);
					break;
				case kHide:
					if (show)
						Enter(kShow, Math.Max(0f, 1f - _normalizedTime));
					else if (_normalizedTime >= 1f)
						Enter(kHidden, 0f);
					break;
			}
		}

		void Enter(string state, float normalizedTime)
		{
			_state = state;
			_normalizedTime = normalizedTime;
		}
	}
}
