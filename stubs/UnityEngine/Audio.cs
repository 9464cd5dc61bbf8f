// Stand-in for Unity's audio: sources hold their clip and settings and count play time; nothing is heard.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		internal AudioClip() { }

		// Clips carry no samples here, so every clip lasts one second.
		public float length { get { return 1f; } }
	}

	public class AudioSource : Behaviour
	{
		private bool m_Playing;
		private bool m_Paused;
		private float m_StartTime;	// Time.time at which playback would have been at 0
		private float m_PausedAt;

		public AudioClip clip;
		public bool loop;
		public float volume = 1f;

		public float time
		{
			get
			{
				float elapsed = m_Paused ? m_PausedAt : Time.time - m_StartTime;
				return clip == null ? 0f : loop ? elapsed % clip.length : Mathf.Min(elapsed, clip.length);
			}
			set
			{
				m_StartTime = Time.time - value;
				m_PausedAt = value;
			}
		}

		public bool isPlaying
		{
			get { return m_Playing && !m_Paused && clip != null && (loop || Time.time - m_StartTime < clip.length); }
		}

		public void Play()
		{
			m_Playing = true;
			m_Paused = false;
			m_StartTime = Time.time;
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
			m_PausedAt = Time.time - m_StartTime;
			m_Paused = true;
		}

		public void UnPause()
		{
			if (!m_Paused)
				return;
			m_StartTime = Time.time - m_PausedAt;
			m_Paused = false;
		}
	}
}
