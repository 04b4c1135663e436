// Stand-in for the Unity engine: sound clips and the source that plays them. No sound is made; a
// playing source only reports that it plays for as long as its clip lasts.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		private float clipLength = 1f;

		public AudioClip() {}

		/// <summary>
		/// Seconds; 1 unless the host sets it.
		/// </summary>
		public float length {
			get { return clipLength; }
			set { clipLength = value < 0f ? 0f : value; }
		}
	}

	public sealed class AudioSource : Behaviour
	{
		private AudioClip sourceClip;
		private AudioClip playingClip;
		private float playStart;
		private int playFrame = -1;

		public AudioClip clip {
			get { return sourceClip; }
			set { sourceClip = value; }
		}

		/// <summary>
		/// Starts the clip from its beginning. Without a clip, or while disabled, nothing plays.
		/// </summary>
		public void Play()
		{
			if (sourceClip == null || !enabled) {
				return;
			}
			playingClip = sourceClip;
			playStart = Time.time;
			playFrame = Time.frameCount;
		}

		/// <summary>
		/// True for the clip's length in Time.time after Play, and at least in the frame of Play.
		/// </summary>
		public bool isPlaying {
			get {
				if (playingClip == null) {
					return false;
				}
				return Time.frameCount == playFrame || Time.time - playStart < playingClip.length;
			}
		}
	}
}
