using UnityEngine;
using UnityEngine.UI;
using static Play.SceneKit;

namespace Play
{
	/// <summary>The first scene: the preloader, then the intro with its logo, particles, pop sound and licence error text.</summary>
	public static class LoaderSceneBuilder
	{
		public static void Build()
		{
			Add<Preloader>("Preloader");
			GameObject loader = Obj("Loader");
			AudioSource pop = loader.AddComponent<AudioSource>();
			loader.AddComponent<StandaloneSecurity>();
			ParticleEmitter emitter = Add<ParticleEmitter>("Particles", loader.transform);
			Image logo = Add<Image>("Logo", loader.transform);
			TMPro.TextMeshPro error = Add<TMPro.TextMeshPro>("ErrorText", loader.transform);
			error.gameObject.SetActive(false);
			loader.AddComponent<LoaderScene>()
				.Set("audioSrc", pop)
				.Set("emitter", emitter)
				.Set("logo", logo)
				.Set("errorTM", error);
		}
	}
}
