// Stand-in for Unity's ParticleSystem and legacy ParticleEmitter (UnityEngine): emission flags only, no particles.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public bool enableEmission = true;

		public void Play(bool withChildren = true) { }
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
	}
}
