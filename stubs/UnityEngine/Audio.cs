// Stand-in for the Unity engine: sound clips and the source that plays them. No sound is made; a
// source prints the clip it plays and reports that it plays for as long as the clip lasts.
using System;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length = 1f;
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		private float playEnd = -1f;

		public void Play()
		{
			Console.WriteLine("audio: " + clip.name);
			playEnd = Time.realtimeSinceStartup + clip.length;
		}

		public bool isPlaying {
			get { return Time.realtimeSinceStartup < playEnd; }
		}
	}
}
