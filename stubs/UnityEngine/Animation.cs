// Stand-in for Unity's animation: Animation and Animator record what is played and for how long; nothing moves.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Once = 1, Loop = 2 }

	public class AnimationClip : Object
	{
		internal AnimationClip() { }

		// Clips carry no curves here, so every clip lasts one second.
		public float length { get { return 1f; } }

		public void SampleAnimation(GameObject go, float time) { }
	}

	public class RuntimeAnimatorController : Object
	{
		internal RuntimeAnimatorController() { }
	}

	public class Animation : Behaviour
	{
		private string m_Playing;
		private float m_StartTime;
		// Lists rather than a dictionary, so that Instantiate gives the copy its own clips.
		private List<string> m_Names = new List<string>();
		private List<AnimationClip> m_Clips = new List<AnimationClip>();

		public AnimationClip clip;

		public void AddClip(AnimationClip clip, string newName)
		{
			m_Names.Add(newName);
			m_Clips.Add(clip);
		}

		public AnimationClip GetClip(string name)
		{
			if (clip != null && clip.name == name)
				return clip;
			int i = m_Names.IndexOf(name);
			return i >= 0 ? m_Clips[i] : null;
		}

		public bool Play()
		{
			return clip != null && Play(clip.name);
		}

		public bool Play(string animation)
		{
			if (GetClip(animation) == null)
				return false;
			m_Playing = animation;
			m_StartTime = Time.time;
			return true;
		}

		public void Stop()
		{
			m_Playing = null;
		}

		public bool IsPlaying(string name)
		{
			return m_Playing == name && GetClip(name) != null && Time.time - m_StartTime < GetClip(name).length;
		}
	}

	public struct AnimatorStateInfo
	{
		internal string m_Name;
		internal float m_NormalizedTime;

		public float normalizedTime { get { return m_NormalizedTime; } }

		public bool IsName(string name) { return m_Name == name; }
	}

	public class Animator : Behaviour
	{
		// Lists rather than a dictionary, so that Instantiate gives the copy its own parameters.
		private List<string> m_Names = new List<string>();
		private List<object> m_Values = new List<object>();
		private string m_State;
		private float m_StartTime;

		public RuntimeAnimatorController runtimeAnimatorController;

		// States carry no clips here; each is taken to last one second.
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			m_State = stateName;
			m_StartTime = Time.time - (float.IsInfinity(normalizedTime) ? 0f : normalizedTime);
		}

		public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
		{
			Play(stateName, layer, normalizedTimeOffset);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimatorStateInfo info = new AnimatorStateInfo();
			info.m_Name = m_State;
			info.m_NormalizedTime = Time.time - m_StartTime;
			return info;
		}

		private void Set(string name, object value)
		{
			int i = m_Names.IndexOf(name);
			if (i < 0)
			{
				m_Names.Add(name);
				m_Values.Add(value);
			}
			else
				m_Values[i] = value;
		}

		public void SetTrigger(string name) { Set(name, true); }
		public void SetBool(string name, bool value) { Set(name, value); }
		public void SetFloat(string name, float value) { Set(name, value); }

		public float GetFloat(string name)
		{
			int i = m_Names.IndexOf(name);
			return i >= 0 && m_Values[i] is float ? (float)m_Values[i] : 0f;
		}
	}
}
