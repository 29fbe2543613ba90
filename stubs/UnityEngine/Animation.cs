// Stand-in for UnityEngine's legacy Animation, AnimationState and AnimationClip (Unity 3 API). State only, no pose is
// changed: a played clip counts as playing for its length in scaled time (Time.time). Play/CrossFade stop the other
// clips (one layer) and do not rewind a clip that is still playing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class AnimationClip : Object
	{
		public float length = 1f;
		public WrapMode wrapMode;
	}

	[Serializable]
	public partial class AnimationState
	{
		public string name;
		public AnimationClip clip;
		[NonSerialized] public bool enabled;
		[NonSerialized] internal float startTime;

		public float length { get { return clip.length; } }
		public float time { get { return enabled ? Time.time - startTime : 0f; } }

		internal bool Playing() { return enabled && time < length; }
	}

	public partial class Animation : Behaviour
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		public AnimationCullingType cullingType;
		List<AnimationState> states = new List<AnimationState>();

		AnimationState State(string name)
		{
			foreach (AnimationState s in states)
				if (s.name == name) return s;
			if (clip != null && clip.name == name) return Add(clip, name);
			return null;
		}

		AnimationState Add(AnimationClip c, string name)
		{
			states.RemoveAll(s => s.name == name);
			AnimationState st = new AnimationState { name = name, clip = c };
			states.Add(st);
			return st;
		}

		public void AddClip(AnimationClip clip, string newName) { Add(clip, newName); }
		public AnimationClip GetClip(string name) { AnimationState s = State(name); return s != null ? s.clip : null; }

		public bool Play() { return clip != null && Play(clip.name); }

		public bool Play(string animation)
		{
			AnimationState st = State(animation);
			if (st == null)
			{
				Debug.LogWarning("Animation: no clip named " + animation);
				return false;
			}
			foreach (AnimationState s in states)
				if (s != st) s.enabled = false;
			if (!st.Playing()) { st.enabled = true; st.startTime = Time.time; }
			return true;
		}

		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }

		public void Stop(string name) { AnimationState s = State(name); if (s != null) s.enabled = false; }

		public bool IsPlaying(string name) { AnimationState s = State(name); return s != null && s.Playing(); }

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in states)
					if (s.Playing()) return true;
				return false;
			}
		}

		// Samples the current pose; no pose is kept here.
		public void Sample() { }
	}
}
