// Stand-in for UnityEngine's AudioSource, AudioClip and AudioListener (Unity 3 API). State only, nothing is heard:
// a source plays from Play until Stop, or until its clip's length has passed (real time) when it does not loop.
using System;

namespace UnityEngine
{
	public partial class AudioClip : Object
	{
		/// <summary>
		/// One second unless set; in Unity a clip's length comes from its audio data.
		/// </summary>
		public float length = 1f;
	}

	public partial class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool mute;
		public bool loop;
		public bool playOnAwake = true;
		[NonSerialized] bool playing;
		[NonSerialized] float startTime;

		public bool isPlaying
		{
			get { return playing && enabled && gameObject.active && (loop || clip == null || Time.realtimeSinceStartup - startTime < clip.length); }
		}

		// Unity refuses to play a disabled source or one on an inactive object.
		public void Play()
		{
			if (!enabled || !gameObject.active) return;
			playing = true;
			startTime = Time.realtimeSinceStartup;
		}

		public void Stop() { playing = false; }
	}

	public partial class AudioListener : Behaviour
	{
	}
}
