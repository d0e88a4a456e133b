// Stand-in for Unity's ParticleSystem and legacy ParticleEmitter (UnityEngine): play state only, no particles.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public float emissionRate = 10f;
		public Color startColor = Color.white;
		public float startSize = 1f;
		public float startSpeed = 5f;
		public float startLifetime = 5f;
		public float duration = 5f;
		public bool loop = true;
		public bool playOnAwake = true;
		public float time;
		private bool playing, paused;

		public bool isPlaying { get { return playing && !paused; } }
		public bool isPaused { get { return paused; } }
		public bool isStopped { get { return !playing; } }
		public int particleCount { get { return 0; } }

		public void Play(bool withChildren = true) { ForEach(withChildren, p => { p.playing = true; p.paused = false; }); }
		public void Stop(bool withChildren = true) { ForEach(withChildren, p => { p.playing = false; p.paused = false; p.time = 0f; }); }
		public void Pause(bool withChildren = true) { ForEach(withChildren, p => p.paused = p.playing); }
		public void Clear(bool withChildren = true) { }
		public void Emit(int count) { }

		private void ForEach(bool withChildren, System.Action<ParticleSystem> act)
		{
			if (!withChildren)
				act(this);
			else
				foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
					act(p);
		}
	}

	public class ParticleEmitter : Component
	{
		public bool enabled = true;
		public bool emit = true;
		public float minSize = 0.1f, maxSize = 0.1f;
		public float minEnergy = 3f, maxEnergy = 3f;
		public float minEmission = 50f, maxEmission = 50f;

		public int particleCount { get { return 0; } }
		public void Emit() { }
		public void Emit(int count) { }
		public void ClearParticles() { }
	}
}
