/*
 * A name-entry popup: it fills an input field with the stored character name, keeps the typed text
 * when confirm is pressed, and sends the kept name through FaceMorphNameSignal once closing has
 * finished.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.signal.impl;
using fastJSON;
using TabTale;

public class FaceMorphNameSignal : Signal<string> {}

public class FacemorphNameControl : CCPopupView {

	[SerializeField] InputField m_TextName;
	[Inject]			public FaceMorphNameSignal m_NameSingal { get; set; }

    bool isFocused = false;
    string m_CharacterName;

    protected override void Start()
    {
        base.Start();

        m_CharacterName = TabTale.Zenmenia.GameData.Instance.CharacterName;
        m_TextName.text = m_CharacterName;

        
    }

    protected override void OnButtonClick(CCButton button)
    {
        base.OnButtonClick(button);

        if (button.ButtonID == GameButtonID.Popup_Sure)
        {
            m_CharacterName = m_TextName.text;
			ClosePopup ();
		}
	}

	protected override void PlayEnd() {
		base.PlayEnd ();
		// Fires on every close; if confirm was not pressed, the name loaded at Start is sent
		// unchanged.
		m_NameSingal.Dispatch(m_CharacterName);
	}

    private void Update()
    {
        // isFocused makes the popup move up by 150 only when focus is gained and move back only
        // when it is lost.
        if (!isFocused && m_TextName.isFocused)
        {
            transform.localPosition = new Vector3(0, 150, 0);
            isFocused = true;
        }
        else if(isFocused && !m_TextName.isFocused)
        {
            transform.localPosition = Vector3.zero;
            isFocused = false;
        }
    }

}
