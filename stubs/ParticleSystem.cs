// Stand-in for UnityEngine.ParticleSystem: keeps whether it plays.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		bool playing;

		public bool isPlaying { get { return playing; } }
		public void Play(bool withChildren) { playing = true; }
		public void Play() { Play(true); }
		public void Stop() { playing = false; }
	}
}
