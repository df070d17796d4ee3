// Stand-in for Unity: audio clips and sources; nothing is heard, they keep the values the code sets, and a clip that
// does not loop stops playing once its length has passed (in real time, as Unity's audio does).
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; set; }
	}

	public sealed class AudioSource : Behaviour
	{
		bool m_Playing;
		bool m_Paused;
		float m_StartTime;
		float m_PausedTime;

		public AudioClip clip { get; set; }

		public float volume { get; set; } = 1f;

		public bool loop { get; set; }

		public bool mute { get; set; }

		public bool isPlaying
		{
			get { return m_Playing && !m_Paused && (loop || Time.unscaledTime - m_StartTime < clip.length); }
		}

		public void Play()
		{
			m_Playing = clip != null;
			m_Paused = false;
			m_StartTime = Time.unscaledTime;
		}

		public void Stop()
		{
			m_Playing = false;
			m_Paused = false;
		}

		public void Pause()
		{
			if (!isPlaying)
				return;
			m_Paused = true;
			m_PausedTime = Time.unscaledTime;
		}

		public void UnPause()
		{
			if (!m_Paused)
				return;
			m_Paused = false;
			m_StartTime += Time.unscaledTime - m_PausedTime;
		}
	}
}
