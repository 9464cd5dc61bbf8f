/*
 * Slides the colour-swatch bar in and out and routes swatch clicks to the current character. On
 * Start it collects the child DressColorButtons and hooks their click callback. The init signal
 * re-initialises every swatch with a dress item, and the show signal toggles visibility. A click
 * while the bar is shown selects the swatch, applies the dress and saves the character's outfit,
 * so SetCharacter must be called before any click arrives.
 */
using System.Collections;
using strange.extensions.signal.impl;
using UnityEngine;

public class DressColorControl : TabTale.GameView
{
    private const float ShowPos = 0f;
    /// <summary>
    /// Local x positions for the shown and hidden states. Move covers their 120-unit gap at 380
    /// units per second, so a full slide takes about 0.32 s.
    /// </summary>
    private const float HidePos = 120f;

    [Inject]
    public DressColorInitSignal m_ColorInitSignal {get;set;}
    [Inject]
    public DressColorBarShowSignal m_ShowSingal{ get; set; }

    [Inject]
    public CCCharacterManager m_CharacterManager { get; set; }

    [SerializeField]
    private GameObject m_Collider;

    private Coroutine m_MoveCoroutine;
    private DressColorButton[] m_buttons;
    private CCCharacterControl m_CharacterControl;

    public void SetCharacter(CCCharacterControl character)
    {
        m_CharacterControl = character;
    }

	protected override void AddListeners ()
	{
	    base.AddListeners ();
	    m_ColorInitSignal.AddListener (ColorButtonInit);
	    m_ShowSingal.AddListener(SetEnable);
	}

	protected override void RemoveListeners ()
	{
	    base.RemoveListeners ();
	    m_ColorInitSignal.RemoveListener (ColorButtonInit);
	    m_ShowSingal.RemoveListener (SetEnable);
	}

	protected override void Start ()
	{
		base.Start ();
        InitColor ();
    }

	private void InitColor(){
        m_buttons = GetComponentsInChildren<DressColorButton>();
        foreach (var button in m_buttons) {
            button.onColorClick = OnColorClick;
        }
	}

	private void OnColorClick(DressColorButton button){
        if(!InShow)
            return;
        button.SetSelected ();
	    button.AddDress(m_CharacterControl);
        m_CharacterManager.SaveCharacterDress(m_CharacterControl);
	}

    /// <summary>
    /// Starts true, so the first Hide signal runs but a first Show signal does nothing.
    /// </summary>
    private bool InShow = true;

    private void SetEnable(bool enable)
    {
        if (enable)
            Show();
        else
            Hide();
    }

    private void Show()
    {
        if (InShow)
            return;
        InShow = true;
        // Stops any running slide so that an earlier one cannot later set the collider to a
        // different state.
        if (m_MoveCoroutine != null) StopCoroutine(m_MoveCoroutine);
        m_MoveCoroutine = StartCoroutine(Move(ShowPos, false));
    }

    private void Hide()
    {
        if (!InShow)
            return;
        InShow = false;
        if (m_MoveCoroutine != null) StopCoroutine(m_MoveCoroutine);
        m_MoveCoroutine = StartCoroutine(Move(HidePos, true));
    }

    private bool Inited;

    IEnumerator Move(float end,bool colliderEnable)
    {
        // The first move jumps straight to the target with no tween or wait.
        if (!Inited)
        {
            Inited = true;
            transform.SetLocal_X(end);
        }
        else
        {
            // The collider stays active during the slide and afterwards remains active only when
            // the bar is hidden.
            m_Collider.SetActive(true);
            var duration = Mathf.Abs(transform.localPosition.x - end)/380f;
            CCAction.MoveLocalX(gameObject, end,duration, LeanTweenType.linear);
            yield return new WaitForSeconds(duration);
        }
        m_Collider.SetActive(colliderEnable);
    }

    /// <summary>
    /// m_buttons is filled in Start, so an init signal that arrives before Start finds it null.
    /// </summary>
    private void ColorButtonInit(CCDressItemData itemdata){
        foreach (var button in m_buttons) {
            button.Init(itemdata);
        }
    }
}
