// Stand-in for UnityEngine's legacy ParticleEmitter and ParticleAnimator (Unity 3 API). State only: the emitter keeps
// its sizes and Emit shows nothing, the animator keeps its five colours.
namespace UnityEngine
{
	public partial class ParticleEmitter : Component
	{
		public float minSize = 0.1f, maxSize = 0.1f;

		public void Emit() { }
	}

	public partial class ParticleAnimator : Component
	{
		public Color[] colorAnimation = { Color.white, Color.white, Color.white, Color.white, Color.white };
	}
}
