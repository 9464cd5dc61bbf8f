// Replacement for LeanTween: one running tween and its settings.
using System;
using UnityEngine;

public class LTDescr
{
	private static int s_NextId;

	public Action onComplete;

	private GameObject m_Target;
	private float m_Time;
	private float m_Passed;
	private float m_Delay;
	private LeanTweenType m_Ease = LeanTweenType.linear;
	private bool m_PingPong;
	private bool m_Backwards;
	private bool m_IgnoreTimeScale;
	private Action<object> m_OnCompleteObject;
	private object m_OnCompleteParam;
	private Action<float> m_OnUpdate;
	// Reads the start value once the delay has passed and returns the setter for an eased ratio.
	private Func<Action<float>> m_Begin;
	private Action<float> m_Apply;

	public int uniqueId { get; private set; }

	internal bool Paused { get; set; }

	internal GameObject Target
	{
		get { return m_Target; }
	}

	internal LTDescr(GameObject target, float time, Func<Action<float>> begin)
	{
		uniqueId = ++s_NextId;
		m_Target = target;
		m_Time = time;
		m_Begin = begin;
	}

	public LTDescr setEase(LeanTweenType ease)
	{
		m_Ease = ease;
		return this;
	}

	public LTDescr setDelay(float delay)
	{
		m_Delay = delay;
		return this;
	}

	public LTDescr setLoopPingPong()
	{
		m_PingPong = true;
		return this;
	}

	public LTDescr setIgnoreTimeScale(bool ignore)
	{
		m_IgnoreTimeScale = ignore;
		return this;
	}

	public LTDescr setOnUpdate(Action<float> onUpdate)
	{
		m_OnUpdate = onUpdate;
		return this;
	}

	public LTDescr setOnComplete(Action complete)
	{
		onComplete = complete;
		return this;
	}

	public LTDescr setOnComplete(Action<object> complete)
	{
		m_OnCompleteObject = complete;
		return this;
	}

	public LTDescr setOnCompleteParam(object param)
	{
		m_OnCompleteParam = param;
		return this;
	}

	internal void CallOnUpdate(float value)
	{
		if (m_OnUpdate != null)
		{
			m_OnUpdate(value);
		}
	}

	// Advances one frame; true once the tween has reached its end (ping-pong never ends).
	internal bool Step()
	{
		float dt = m_IgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (m_Delay > 0f)
		{
			m_Delay -= dt;
			if (m_Delay > 0f)
			{
				return false;
			}
			dt = -m_Delay;
			m_Delay = 0f;
		}
		if (m_Apply == null)
		{
			m_Apply = m_Begin();
		}

		m_Passed += dt;
		bool end = m_Passed >= m_Time;
		float ratio = end ? 1f : m_Passed / m_Time;
		m_Apply(LeanTween.Ease(m_Ease, m_Backwards ? 1f - ratio : ratio));
		if (!end)
		{
			return false;
		}
		if (m_PingPong)
		{
			m_Passed = m_Time > 0f ? m_Passed - m_Time : 0f;
			m_Backwards = !m_Backwards;
			return false;
		}
		return true;
	}

	internal void Complete()
	{
		if (onComplete != null)
		{
			onComplete();
		}
		if (m_OnCompleteObject != null)
		{
			m_OnCompleteObject(m_OnCompleteParam);
		}
	}
}
