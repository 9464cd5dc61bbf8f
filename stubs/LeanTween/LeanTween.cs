// Replacement for LeanTween: starts tweens and runs them on the engine's frames through a hidden
// object's Update.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class LeanTween
{
	private static List<LTDescr> s_Tweens = new List<LTDescr>();
	private static LeanTweenRunner s_Runner;

	public static LTDescr move(GameObject go, Vector3 to, float time)
	{
		Transform t = go.transform;
		return TweenVector(go, time, () => t.position, v => t.position = v, to);
	}

	public static LTDescr move(RectTransform rect, Vector3 to, float time)
	{
		return TweenVector(rect.gameObject, time, () => new Vector3(rect.anchoredPosition.x, rect.anchoredPosition.y, rect.localPosition.z), v =>
		{
			rect.anchoredPosition = new Vector2(v.x, v.y);
			Vector3 p = rect.localPosition;
			p.z = v.z;
			rect.localPosition = p;
		}, to);
	}

	// Follows cubic bezier segments given as groups of four points: start, handle, handle, end.
	public static LTDescr move(GameObject go, Vector3[] path, float time)
	{
		Transform t = go.transform;
		int segments = Math.Max(1, path.Length / 4);
		return Add(go, time, () => r =>
		{
			int i = Mathf.Clamp((int)(r * segments), 0, segments - 1);
			float u = r * segments - i;
			float w = 1f - u;
			int k = i * 4;
			t.position = path[k] * (w * w * w) + path[k + 1] * (3f * w * w * u) + path[k + 2] * (3f * w * u * u) + path[k + 3] * (u * u * u);
		});
	}

	public static LTDescr moveX(GameObject go, float to, float time)
	{
		Transform t = go.transform;
		return TweenFloat(go, time, () => t.position.x, x => { Vector3 p = t.position; p.x = x; t.position = p; }, to);
	}

	public static LTDescr moveLocal(GameObject go, Vector3 to, float time)
	{
		Transform t = go.transform;
		return TweenVector(go, time, () => t.localPosition, v => t.localPosition = v, to);
	}

	public static LTDescr moveLocalX(GameObject go, float to, float time)
	{
		Transform t = go.transform;
		return TweenFloat(go, time, () => t.localPosition.x, x => { Vector3 p = t.localPosition; p.x = x; t.localPosition = p; }, to);
	}

	public static LTDescr moveLocalY(GameObject go, float to, float time)
	{
		Transform t = go.transform;
		return TweenFloat(go, time, () => t.localPosition.y, y => { Vector3 p = t.localPosition; p.y = y; t.localPosition = p; }, to);
	}

	public static LTDescr scale(GameObject go, Vector3 to, float time)
	{
		Transform t = go.transform;
		return TweenVector(go, time, () => t.localScale, v => t.localScale = v, to);
	}

	public static LTDescr scale(RectTransform rect, Vector3 to, float time)
	{
		return scale(rect.gameObject, to, time);
	}

	public static LTDescr scaleY(GameObject go, float to, float time)
	{
		Transform t = go.transform;
		return TweenFloat(go, time, () => t.localScale.y, y => { Vector3 s = t.localScale; s.y = y; t.localScale = s; }, to);
	}

	// Rotations take the short way round on each axis.
	public static LTDescr rotate(GameObject go, Vector3 to, float time)
	{
		Transform t = go.transform;
		return Add(go, time, () =>
		{
			Vector3 from = t.eulerAngles;
			Vector3 end = new Vector3(ClosestAngle(from.x, to.x), ClosestAngle(from.y, to.y), ClosestAngle(from.z, to.z));
			return r => t.eulerAngles = from + (end - from) * r;
		});
	}

	public static LTDescr rotateLocal(GameObject go, Vector3 to, float time)
	{
		Transform t = go.transform;
		return Add(go, time, () =>
		{
			Vector3 from = t.localEulerAngles;
			Vector3 end = new Vector3(ClosestAngle(from.x, to.x), ClosestAngle(from.y, to.y), ClosestAngle(from.z, to.z));
			return r => t.localEulerAngles = from + (end - from) * r;
		});
	}

	public static LTDescr rotateY(GameObject go, float to, float time)
	{
		Transform t = go.transform;
		return Add(go, time, () =>
		{
			float from = t.eulerAngles.y;
			float end = ClosestAngle(from, to);
			return r => { Vector3 e = t.eulerAngles; e.y = from + (end - from) * r; t.eulerAngles = e; };
		});
	}

	public static LTDescr rotateZ(GameObject go, float to, float time)
	{
		Transform t = go.transform;
		return Add(go, time, () =>
		{
			float from = t.eulerAngles.z;
			float end = ClosestAngle(from, to);
			return r => { Vector3 e = t.eulerAngles; e.z = from + (end - from) * r; t.eulerAngles = e; };
		});
	}

	// Tints the object's renderer material.
	public static LTDescr color(GameObject go, Color to, float time)
	{
		Renderer renderer = go.GetComponent<Renderer>();
		return TweenColor(go, time, () => renderer.material.color, c => renderer.material.color = c, to);
	}

	public static LTDescr color(RectTransform rect, Color to, float time)
	{
		Graphic graphic = rect.GetComponent<Graphic>();
		return TweenColor(rect.gameObject, time, () => graphic.color, c => graphic.color = c, to);
	}

	public static LTDescr textColor(RectTransform rect, Color to, float time)
	{
		Text text = rect.GetComponent<Text>();
		return TweenColor(rect.gameObject, time, () => text.color, c => text.color = c, to);
	}

	public static LTDescr alpha(RectTransform rect, float to, float time)
	{
		Graphic graphic = rect.GetComponent<Graphic>();
		return TweenFloat(rect.gameObject, time, () => graphic.color.a, a => { Color c = graphic.color; c.a = a; graphic.color = c; }, to);
	}

	public static LTDescr value(GameObject go, Action<float> callback, float from, float to, float time)
	{
		LTDescr descr = null;
		descr = Add(go, time, () => r =>
		{
			float v = from + (to - from) * r;
			if (callback != null)
			{
				callback(v);
			}
			descr.CallOnUpdate(v);
		});
		return descr;
	}

	public static LTDescr value(GameObject go, float from, float to, float time)
	{
		return value(go, null, from, to, time);
	}

	public static void cancel(GameObject go)
	{
		s_Tweens.RemoveAll(d => d.Target == go);
	}

	public static void pause(int uniqueId)
	{
		SetPaused(uniqueId, true);
	}

	public static void resume(int uniqueId)
	{
		SetPaused(uniqueId, false);
	}

	public static bool isTweening(GameObject go)
	{
		return s_Tweens.Exists(d => d.Target == go);
	}

	// Runs one frame of every tween; callbacks run after the finished tween is removed.
	internal static void Update()
	{
		foreach (LTDescr descr in s_Tweens.ToArray())
		{
			if (!s_Tweens.Contains(descr) || descr.Paused)
			{
				continue;
			}
			if (descr.Target == null)
			{
				s_Tweens.Remove(descr);
				continue;
			}
			if (descr.Step())
			{
				s_Tweens.Remove(descr);
				descr.Complete();
			}
		}
	}

	internal static float Ease(LeanTweenType ease, float t)
	{
		const float back = 1.70158f;
		switch (ease)
		{
			case LeanTweenType.easeInQuad:
				return t * t;
			case LeanTweenType.easeOutQuad:
				return 1f - (1f - t) * (1f - t);
			case LeanTweenType.easeInOutQuad:
				return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
			case LeanTweenType.easeInCubic:
				return t * t * t;
			case LeanTweenType.easeInSine:
				return 1f - MathF.Cos(t * MathF.PI / 2f);
			case LeanTweenType.easeOutSine:
				return MathF.Sin(t * MathF.PI / 2f);
			case LeanTweenType.easeInOutSine:
				return (1f - MathF.Cos(t * MathF.PI)) / 2f;
			case LeanTweenType.easeInCirc:
				return 1f - MathF.Sqrt(1f - t * t);
			case LeanTweenType.easeInBack:
				return t * t * ((back + 1f) * t - back);
			case LeanTweenType.easeOutBack:
				return 1f + (t - 1f) * (t - 1f) * ((back + 1f) * (t - 1f) + back);
			case LeanTweenType.easeOutElastic:
				if (t <= 0f || t >= 1f)
				{
					return t <= 0f ? 0f : 1f;
				}
				return MathF.Pow(2f, -10f * t) * MathF.Sin((t - 0.075f) * (2f * MathF.PI) / 0.3f) + 1f;
			case LeanTweenType.easeOutBounce:
				if (t < 1f / 2.75f)
				{
					return 7.5625f * t * t;
				}
				if (t < 2f / 2.75f)
				{
					t -= 1.5f / 2.75f;
					return 7.5625f * t * t + 0.75f;
				}
				if (t < 2.5f / 2.75f)
				{
					t -= 2.25f / 2.75f;
					return 7.5625f * t * t + 0.9375f;
				}
				t -= 2.625f / 2.75f;
				return 7.5625f * t * t + 0.984375f;
			default:
				return t;
		}
	}

	private static LTDescr Add(GameObject go, float time, Func<Action<float>> begin)
	{
		if (s_Runner == null)
		{
			GameObject runner = new GameObject("~LeanTween");
			UnityEngine.Object.DontDestroyOnLoad(runner);
			s_Runner = runner.AddComponent<LeanTweenRunner>();
		}
		LTDescr descr = new LTDescr(go, time, begin);
		s_Tweens.Add(descr);
		return descr;
	}

	private static LTDescr TweenFloat(GameObject go, float time, Func<float> get, Action<float> set, float to)
	{
		return Add(go, time, () =>
		{
			float from = get();
			return r => set(from + (to - from) * r);
		});
	}

	private static LTDescr TweenVector(GameObject go, float time, Func<Vector3> get, Action<Vector3> set, Vector3 to)
	{
		return Add(go, time, () =>
		{
			Vector3 from = get();
			return r => set(from + (to - from) * r);
		});
	}

	private static LTDescr TweenColor(GameObject go, float time, Func<Color> get, Action<Color> set, Color to)
	{
		return Add(go, time, () =>
		{
			Color from = get();
			return r => set(from + (to - from) * r);
		});
	}

	private static float ClosestAngle(float from, float to)
	{
		float diff = to - from;
		while (diff > 180f)
		{
			diff -= 360f;
		}
		while (diff < -180f)
		{
			diff += 360f;
		}
		return from + diff;
	}

	private static void SetPaused(int uniqueId, bool paused)
	{
		LTDescr descr = s_Tweens.Find(d => d.uniqueId == uniqueId);
		if (descr != null)
		{
			descr.Paused = paused;
		}
	}
}
