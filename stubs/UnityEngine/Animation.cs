// Stand-ins for Unity's Animation, AnimationState, Animator and AnimatorStateInfo: no playback, they hold what is set, written from src/'s calls.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationState
	{
		public float time { get; set; }
		/// <summary>
		/// Always 1 here. Unity gives the length of the state's clip in seconds.
		/// </summary>
		public float length { get { return 1f; } }
	}

	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> states;
		string playing;

		public AnimationState this[string name]
		{
			get
			{
				states ??= new Dictionary<string, AnimationState>();
				if (!states.TryGetValue(name, out var s))
					states[name] = s = new AnimationState();
				return s;
			}
		}

		public bool Play() { return true; }
		public bool Play(string name) { playing = name; return true; }
		public void CrossFade(string name) { playing = name; }
		public void CrossFade(string name, float fadeLength) { playing = name; }
		public AnimationState PlayQueued(string name) { playing ??= name; return this[name]; }
		public void Stop() { playing = null; }
		public bool IsPlaying(string name) { return playing == name; }
	}

	public struct AnimatorStateInfo
	{
		public int nameHash { get; internal set; }
	}

	public class Animator : Behaviour
	{
		Dictionary<int, object> parameters;

		public bool applyRootMotion { get; set; }
		public int layerCount { get { return 1; } }

		public static int StringToHash(string name)
		{
			unchecked
			{
				int h = (int)2166136261;
				foreach (char c in name)
					h = (h ^ c) * 16777619;
				return h;
			}
		}

		void Set(string name, object value) { (parameters ??= new Dictionary<int, object>())[StringToHash(name)] = value; }
		public void SetBool(string name, bool value) { Set(name, value); }
		public void SetFloat(string name, float value) { Set(name, value); }
		public void SetInteger(string name, int value) { Set(name, value); }
		public void SetLayerWeight(int layer, float weight) { }
		public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
		public float GetFloat(int id) { return parameters != null && parameters.TryGetValue(id, out var v) && v is float f ? f : 0f; }
		/// <summary>
		/// Returns an empty info whose nameHash is 0, whatever the layer. Unity reports the state
		/// the layer is actually in.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo(); }
		public bool IsInTransition(int layer) { return false; }
	}
}
