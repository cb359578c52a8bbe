// Stand-in for UnityEngine.AnimatorStateInfo: the current state of an Animator layer.
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		readonly string _name;

		internal AnimatorStateInfo(string name, float normalizedTime)
		{
			_name = name;
			this.normalizedTime = normalizedTime;
		}

		public int shortNameHash
		{
			get { return Animator.StringToHash(_name); }
		}

		/// <summary>Time in the state in clip lengths: 0 on entering, 1 at the clip's end, and on.</summary>
		public float normalizedTime { get; }

		public bool IsName(string name)
		{
			return name == _name || name == "Base Layer." + _name;
		}
	}
}
