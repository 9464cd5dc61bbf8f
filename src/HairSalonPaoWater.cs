/*
 * Moves one patch of foam and water on the hair through three one-way stages as drag tools pass
 * over it: foam appears, water replaces the foam, then the water is cleared. Each test method
 * takes the tool's trigger and adds Time.deltaTime while that trigger sits inside a box around
 * rect. When a stage's needed time is reached, the method sets that stage's flag, starts LeanTween
 * fades, and lets the completion callbacks dispatch signals. The flags keep each stage from firing
 * twice.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.signal.impl;
using strange.extensions.mediation.impl;
using TabTale;

public class HairSalonPaoWater : GameView
{
	public RectTransform rect;
	public Image pao;
	public RectTransform paoRect;
	public Image water;
	public RectTransform waterRect;

	/// <summary>
	/// Sent with waterClearSignal when this patch starts clearing its water.
	/// </summary>
	public int index = 0;

	public Sprite pao1, pao2;

	public bool hasShowPao = false;
	private bool hasShowWater = false;
	private bool hasClearWater = false;

	/// <summary>
	/// Hover timers grow only on frames inside the box and are not lowered when the trigger leaves,
	/// so several short passes add up.
	/// </summary>
	private float showPaotime = 0f;
	private float clearPaotime = 0f;
	private float clearWatertime = 0f;

	/// <summary>
	/// Seconds of hover needed per stage; at 60 fps, 0.3 s is reached after 18 frames inside the
	/// box.
	/// </summary>
	private float showPaoNeedTime = 0.3f;
	private float clearPaoNeedTime = 0.3f;
	private float clearWaterNeedTime = 0.8f;
	private bool waterInShake = false;

	private LTDescr shakeTween;

	[Inject]
	public HairSalonClearWaterSignal clearWaterSignal { get; set; }

	[Inject]
	public HairSalonShowPaoSignal showPaoSignal { get; set; }

	[Inject]
	public HairSalonDyeWaterClearSignal waterClearSignal { get; set; }

	public void testShowPaoHit(Transform trigger, int index, int shampooId)
	{
		if (hasShowPao)
		{
			return;
		}
		// The sprite is picked before the hit test, so it follows the last shampoo id even before
		// any foam shows; ids other than 1 or 2 keep the current sprite.
		if (shampooId == 1)
		{
			pao.sprite = pao1;
		}
		if (shampooId == 2)
		{
			pao.sprite = pao2;
		}
		// The box is wider than tall: within 1 unit in x and 0.3 in y of rect.
		if (Mathf.Abs(rect.position.x - trigger.position.x) < 1f)
		{
			if (Mathf.Abs(rect.position.y - trigger.position.y) < 0.3f)
			{
				showPaotime += Time.deltaTime;
				if (showPaotime >= showPaoNeedTime)
				{
					hasShowPao = true;
					// Scaling from zero back to one with easeOutBack over 1 s overshoots, giving a
					// pop-in.
					rect.localScale = Vector3.zero;
					CCAction.ScaleTo(gameObject, Vector3.one, 1f, LeanTweenType.easeOutBack);
					LeanTween.alpha(paoRect, 1f, 1f).setOnComplete(showPaoComplete).setOnCompleteParam(index);
					CCSound.Play(GameAudioType.HairSalon_pao);
				}
			}
		}
	}

	/// <summary>
	/// Runs after the foam fades in (with the patch index) and again after it fades out (with 1),
	/// dispatching (true, obj) both times.
	/// </summary>
	private void showPaoComplete(object obj)
	{
		showPaotime = 0f;
		showPaoSignal.Dispatch(true, (int)obj);
	}

	public void testClearPaoHit(Transform trigger)
	{
		if (hasShowWater)
		{
			return;
		}
		if (Mathf.Abs(rect.position.x - trigger.position.x) < 0.4f)
		{
			if (Mathf.Abs(rect.position.y - trigger.position.y) < 0.4f)
			{
				clearPaotime += Time.deltaTime;
				if (clearPaotime >= clearPaoNeedTime)
				{
					hasShowWater = true;
					LeanTween.alpha(paoRect, 0f, 1f).setOnComplete(showPaoComplete).setOnCompleteParam(1);
					// The water shows while the foam fades; showWaterComplete then sends (false, 1),
					// which the shampoo and shower handlers both ignore.
					LeanTween.alpha(waterRect, 1f, 1f).onComplete = showWaterComplete;
				}
			}
		}
	}

	void showWaterComplete()
	{
		showPaoSignal.Dispatch(false, 1);
		pao.gameObject.SetActive(false);
	}

	public void testClearWaterHit(Transform trigger)
	{
		if (hasClearWater)
		{
			return;
		}
		if (Mathf.Abs(rect.position.x - trigger.position.x) < 0.25f && Mathf.Abs(rect.position.y - trigger.position.y) < 0.25f)
		{
			clearWatertime += Time.deltaTime;
			if (!waterInShake)
			{
				waterInShake = true;
				if (shakeTween == null)
				{
					// Ping-pongs the water's local x between its start and 24 every 0.5 s; created
					// once, then paused and resumed.
					shakeTween = LeanTween.moveLocalX(water.gameObject, 24f, 0.5f).setLoopPingPong();
				}
				else
				{
					LeanTween.resume(shakeTween.uniqueId);
				}
			}
			if (clearWatertime >= clearWaterNeedTime)
			{
				hasClearWater = true;
				LeanTween.alpha(waterRect, 0f, 1f).onComplete = clearWaterComplete;
				// Sent as soon as the fade starts, while clearWaterSignal waits for the 1 s fade
				// to end.
				waterClearSignal.Dispatch(index);
			}
		}
		else
		{
			if (waterInShake)
			{
				waterInShake = false;
				// This assumes shakeTween exists; waterInShake can only be true after shakeTween was created or
				// resumed in the branch above.
				LeanTween.pause(shakeTween.uniqueId);
			}
		}
	}

	public void stopWaterShake()
	{
		if (waterInShake)
		{
			waterInShake = false;
			if (shakeTween != null)
			{
				LeanTween.pause(shakeTween.uniqueId);
			}
		}
	}

	void clearWaterComplete()
	{
		clearWaterSignal.Dispatch();
		water.gameObject.SetActive(false);
		// Cancelling the object's tweens stops the looping wobble; shakeTween is cleared so a stale id is
		// never paused.
		LeanTween.cancel(water.gameObject);
		shakeTween = null;
		waterInShake = false;
	}
}
