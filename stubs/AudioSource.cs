// Stand-in for UnityEngine.AudioSource and AudioClip: keeps the playing state over the clip's length, no sound.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		bool playing;
		float startedAt;

		public bool isPlaying { get { return playing && clip != null && (loop || Time.time < startedAt + clip.length / System.Math.Max(Mathf.Abs(pitch), 0.01f)); } }

		public void Play()
		{
			playing = clip != null;
			startedAt = Time.time;
			Debug.Log("audio: play " + (clip != null ? clip.name : "null"));
		}

		public void Stop() { playing = false; }
	}
}
