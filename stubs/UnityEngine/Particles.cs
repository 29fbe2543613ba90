// Stand-in for UnityEngine's legacy ParticleEmitter and ParticleAnimator (Unity 3 API). State only: the emitter counts
// the particles emitted (they never expire here), the animator keeps its colours.
using System;

namespace UnityEngine
{
	public partial class ParticleEmitter : Component
	{
		public bool enabled = true;
		public bool emit = true;
		public float minSize = 0.1f, maxSize = 0.1f;
		public float minEmission = 50f, maxEmission = 50f;
		[NonSerialized] public int particleCount;

		public void Emit() { Emit(Mathf.RoundToInt((minEmission + maxEmission) / 2f)); }
		public void Emit(int count) { particleCount += count; }
		public void ClearParticles() { particleCount = 0; }
	}

	public partial class ParticleAnimator : Component
	{
		public Color[] colorAnimation = { Color.white, Color.white, Color.white, Color.white, Color.white };
		public bool doesAnimateColor = true;
		public bool autodestruct;
	}
}
