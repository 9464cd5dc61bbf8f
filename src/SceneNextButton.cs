/*
 * A Next button driven by two signals. The enable signal shows or hides it, and the state signal
 * swaps its icon between an arrow and a confirm mark. InShow guards Show and Hide so repeated
 * calls do nothing. An optional looping scale between 1 and 1.1 plays while shown. Pressing
 * cancels the loop, and releasing restarts it if it is enabled.
 */
using TabTale;
using UnityEngine;

public class NextButtonEnableSingal : strange.extensions.signal.impl.Signal<bool> {}
public class NextButtonStateSingal : strange.extensions.signal.impl.Signal<NextButtonState> {}

// GridNext按钮
public class SceneNextButton : CCButton
{
	[SerializeField] private bool m_PlayPingpong = false;
	[SerializeField] private GameSceneID m_NextSceneID;
	private UnityEngine.UI.Image m_Icon;
    private NextButtonState m_CurState;

    protected override void AddListeners()
    {
        base.AddListeners();
		m_EnableSingal.AddListener(SetNextButtonEnable);
		m_StateSingal.AddListener(SetState);
    }

   protected override void RemoveListeners()
    {
        base.RemoveListeners();
		m_EnableSingal.RemoveListener(SetNextButtonEnable);
		m_StateSingal.RemoveListener(SetState);
    }
	
	[Inject] public NextButtonEnableSingal m_EnableSingal{get;set;}
	[Inject] public NextButtonStateSingal m_StateSingal{get;set;}

	protected override void Awake ()
	{
		base.Awake ();
		m_Icon = GetComponent<UnityEngine.UI.Image>();
	}

	protected override void Start ()
	{
		base.Start ();
		if (m_PlayPingpong) {
			PlayPingpong ();
		}
	}

	/// <summary>
	/// Starts true, so the first Show does nothing unless Hide ran first.
	/// </summary>
	private bool InShow = true;
	public void Show()
	{
		if (InShow) {
			return;
		}
		InShow = true;
		gameObject.SetActive (true);
		if (m_PlayPingpong) {
			PlayPingpong ();
		}
	}

	public void Hide()
	{
		if (!InShow) {
			return;
		}
		InShow = false;
		gameObject.SetActive (false);
	}

	//展示出现时候的动画
	public void PlayShowEffect()
	{
		CCLoad.LoadGameObject("particle_getfree",transform);
		CCSound.Play(GameAudioType.Button_Open);
	}

	//开始Pingpong
	public void PlayPingpong()
	{
		transform.localScale = Vector3.one;
		LeanTween.cancel(this.gameObject);
		// Scales to 1.1 over one second and back, looping. The cancel first stops any earlier
		// tween on this object.
		LeanTween.scale(this.gameObject,Vector3.one*1.1f,1f).setLoopPingPong();
		m_PlayPingpong = true;
	}

	//停止Pingpong
	public void StopPingpong()
	{
		transform.localScale = Vector3.one;
		LeanTween.cancel(this.gameObject);
		m_PlayPingpong = false;
	}
	protected override void OnButtonPress (bool press)
	{
		base.OnButtonPress (press);

		// Every press or release cancels tweens on the button. Only a release with the loop
		// enabled restarts it.
		LeanTween.cancel(this.gameObject);
		if (!press && m_PlayPingpong)
		{
			PlayPingpong();
		}
	}
    
    private void SetNextButtonEnable(bool enable)
    {
        if (enable){
            Show();
        }
        else{
			Hide();
		}
    }

	public void SetState (NextButtonState state)
	{
		switch (state) {
		case NextButtonState.Next:
			SetNextState ();
			break;
		case NextButtonState.Complete:
			SetCompleteState ();
			break;
		}
		m_CurState = state;
	}

	public void SetNextState ()
	{
		m_Icon.sprite = CCLoad.LoadSprite("common_jiantou");
	}

	public void SetCompleteState(){
		m_Icon.sprite = CCLoad.LoadSprite("common_btn_yes");
		// Entering Complete from another state resets InShow and forces Show, which reactivates
		// the button and restarts the loop. A repeated Complete only swaps the icon.
		if (m_CurState != NextButtonState.Complete) {
			InShow = false;
			Show ();
		}
	}

	public void SetNextSceneID (GameSceneID ID)
	{
		m_NextSceneID = ID;
	}

	protected override void OnButtonClick ()
	{
		base.OnButtonClick ();

		if(m_NextSceneID==GameSceneID.None)return;
	}

	public bool M_PlayPingpong{
		get{
			return m_PlayPingpong;
		}
	}
}
