// Stand-in for Unity's ParticleSystem: emits nothing; it counts as playing and alive from Play until Stop or its duration ends.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		private const float Duration = 5f;	// Unity's default system duration

		private bool m_Playing;
		private float m_StartTime;

		public bool isPlaying { get { return m_Playing && Time.time - m_StartTime < Duration; } }

		public void Play()
		{
			m_Playing = true;
			m_StartTime = Time.time;
		}

		public void Stop() { m_Playing = false; }

		public bool IsAlive() { return isPlaying; }
	}
}
