// Stand-in for UnityEngine.AnimationCurve: keys joined by cubic Hermite segments.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public class AnimationCurve
	{
		List<Keyframe> _keys = new List<Keyframe>();

		public WrapMode preWrapMode = WrapMode.ClampForever;
		public WrapMode postWrapMode = WrapMode.ClampForever;

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		public AnimationCurve()
		{
		}

		public Keyframe[] keys
		{
			get { return _keys.ToArray(); }
			set
			{
				_keys = new List<Keyframe>(value ?? new Keyframe[0]);
				_keys.Sort((a, b) => a.time.CompareTo(b.time));
			}
		}

		public int length { get { return _keys.Count; } }

		public int AddKey(Keyframe key)
		{
			int i = 0;
			while (i < _keys.Count && _keys[i].time < key.time)
				i++;
			if (i < _keys.Count && _keys[i].time == key.time)
				return -1;
			_keys.Insert(i, key);
			return i;
		}

		public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float tangent = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
		}

		public float Evaluate(float time)
		{
			int n = _keys.Count;
			if (n == 0)
				return 0f;
			if (n == 1)
				return _keys[0].value;

			float start = _keys[0].time;
			float end = _keys[n - 1].time;
			float span = end - start;
			if (time < start)
				time = Wrap(preWrapMode, time, start, span);
			else if (time > end)
				time = Wrap(postWrapMode, time, start, span);
			if (time <= start)
				return _keys[0].value;
			if (time >= end)
				return _keys[n - 1].value;

			int i = 1;
			while (_keys[i].time < time)
				i++;
			Keyframe k0 = _keys[i - 1];
			Keyframe k1 = _keys[i];
			float dt = k1.time - k0.time;
			if (dt <= 0f)
				return k1.value;
			if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
				return k0.value;
			// Key weights play no part here: each segment is an unweighted cubic Hermite on the
			// two tangents, whereas Unity bends the segment by inWeight and outWeight when a key's
			// weighted mode is set.
			float s = (time - k0.time) / dt;
			float s2 = s * s;
			float s3 = s2 * s;
			float h00 = 2f * s3 - 3f * s2 + 1f;
			float h10 = s3 - 2f * s2 + s;
			float h01 = -2f * s3 + 3f * s2;
			float h11 = s3 - s2;
			return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
		}

		static float Wrap(WrapMode mode, float time, float start, float span)
		{
			if (span <= 0f)
				return start;
			switch (mode)
			{
				case WrapMode.Loop:
					return start + Mathf.Repeat(time - start, span);
				case WrapMode.PingPong:
					return start + Mathf.PingPong(time - start, span);
				default:
					return time;
			}
		}
	}
}
