/*
 * Sets up the spa scene: hides the shared main character, initialises the scene's
 * SpaCharacterControl and then the category UI, hooks the next button and turns off multi-touch.
 * PlayEnd turns multi-touch back on and zeroes the main character's rotation when the next button
 * is active. Next leads to the party entrance when that is enterable and the full version is not
 * purchased, otherwise to the cover shoot.
 */
using UnityEngine;
using System;
using TabTale.Zenmenia;

public class SpaSceneManager : CCSceneBase 
{
    [SerializeField]
    private GameSpaNozzleItemView m_NozzleView;

    [SerializeField]
    private SceneNextButton m_NextSceneButton;

    private DressCategory m_CurCategory;

    private SpaCharacterControl m_CharacterControl;

    private GameObject m_Plant;

    private SpaCategoryControl m_UIControl;

    protected override void AddListeners()
    {
        base.AddListeners();
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
    }

    protected void InitCharacter()
    {
        m_CharacterManager.MainCharacter.gameObject.SetActive(false);
    }

    protected override void Start()
    {
        base.Start();
        InitCharacter();
        m_CharacterControl = GetComponentInChildren<SpaCharacterControl>();
        // The character control is initialised before the category UI builds its buttons and
        // selects Cleanser.
        m_CharacterControl.Init();

        m_UIControl = GetComponentInChildren<SpaCategoryControl>();
        m_UIControl.InitCategory();

        m_NextSceneButton.onClick = OnButtonClick;

        Input.multiTouchEnabled = false;
    }

    protected override void PlayEnd()
    {
        if(m_NextSceneButton.gameObject.activeSelf)
        {
            m_CharacterManager.MainCharacter.transform.localEulerAngles = Vector3.zero;
        }
        Input.multiTouchEnabled = true;
        base.PlayEnd();
    }

    /// <summary>
    /// Clamps value between x and y in either order, e.g. CheckValue(12, 10, 2) gives 10 and
    /// CheckValue(5, 10, 2) gives 5.
    /// </summary>
    private float CheckValue(float value, float x, float y)
    {
        float left;
        float right;
        if (x > y)
        {
            left = y;
            right = x;
        }
        else
        {
            left = x;
            right = y;
        }

        return Mathf.Clamp(value, left, right);
    }

    protected override void OnButtonClick(CCButton button)
    {
        base.OnButtonClick(button);
        if (button.ButtonID == GameButtonID.Scene_Next)
        {
            if (StarData.Instance.PartyEnterEnable && !StoreData.Instance.IsPurchased(GameProductID.FullVersion))
            {
                // The unlocked entry is counted as an analytics event before the scene changes.
                CCFlurry.Count("Main_Scene_Unlocked_Enter", "Source_Scene",GameSceneID.Spa.GetFlurrySceneName());
                GameMainController.EnterScene(GameSceneID.PartyEntrance);
                CCBehavior.SetSceneState(SceneEnterEventType.From_Done_Click, GameSceneID.PartyEntrance);
            }
            else
            {
                CCBehavior.SetSceneState(SceneEnterEventType.From_Done_Click, GameSceneID.CoverShoot);
                GameMainController.EnterScene(GameSceneID.CoverShoot);
            }
        }
    }
}
