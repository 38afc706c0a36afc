// Stand-in for UnityEngine.Animation and AnimationState: holds its states by name, no playback.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationState
	{
		public string name;
		public float normalizedTime;
		public float speed = 1f;
		public bool enabled;
	}

	public class Animation : Behaviour, IEnumerable
	{
		public List<AnimationState> states = new List<AnimationState>();

		public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }

		public bool Play(string name)
		{
			AnimationState state = this[name];
			if (state == null) return false;
			// Stops every other state; Unity's default stops only states on the same layer.
			foreach (AnimationState s in states) s.enabled = s == state;
			state.normalizedTime = 0f;
			return true;
		}

		public IEnumerator GetEnumerator() { return states.GetEnumerator(); }
	}
}
