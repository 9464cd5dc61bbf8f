/*
 * Drives the spa scene's category list, in which the selected step is held in m_Category and shown
 * on the matching button. A button click or a SpaNextSignal hides the nozzle view first, and only
 * when that finishes does SetCategory run. SetCategory resets the character's tools for the step,
 * dispatches SpaCategorySignal and scrolls the list toward the selected button. Each finished
 * category is marked on its button and adds its star reward to the progress bar once. Drag
 * gestures either work the nozzle, rotate the character, or are ignored when they start on the UI
 * collider, and ProcessBarFinishedSignal reveals the next-scene button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TabTale;
using TabTale.Zenmenia;

public class SpaCategoryControl : GameView
{
    [Inject]
    public GameMainController m_MainControl { get; set; }
    [Inject]
    public CCCharacterManager m_CharacterManager { get; set; }
    [Inject]
    public SpaCategorySignal m_CategorySignal {get; set; }

    [Inject]
    public SpaNextSignal m_NextSingal { get; set; }

    [Inject]
    public DragGestureSignal dragGestureSignal { get; set; }

    [Inject]
    public ProcessBarFinishedSignal m_FinishedSignal { get; set; }

    /// <summary>
    /// Set both by OnCategoryClick and by CheckSelectStates; CheckScorll reads its position, so it
    /// must be non-null by the time SetCategory runs.
    /// </summary>
    private SpaCategoryButton m_SelectedButton;

    [SerializeField]
    private Collider m_UICollider;

    [SerializeField]
    private CCScrollControl m_CategoryScroll;

    private List<SpaCategoryButton> m_ButtonList;

    [SerializeField]
    private GameSpaNozzleItemView m_NozzleView;

    [SerializeField]
    private SceneNextButton m_NextSceneButton;

    [SerializeField]
    private SpaPlantControl m_PlantControl;

    /// <summary>
    /// Found once in Start and used for the per-step Init calls and for drag rotation.
    /// </summary>
    private SpaCharacterControl m_CharacterControl;

    /// <summary>
    /// Starts as Cleanser, so the CheckSelectStates call at the end of InitCategory highlights the
    /// Cleanser button.
    /// </summary>
    private SpaCategory m_Category = SpaCategory.Cleanser;

    /// <summary>
    /// Categories already rewarded with progress-bar stars, so finishing the same step again gives
    /// no second reward; created in Start, which SetNext depends on.
    /// </summary>
    private List<SpaCategory> m_FinishList;

    /// <summary>
    /// Latches true once every button reports finished and is never cleared here.
    /// </summary>
    private bool m_Finished;

    protected override void AddListeners()
    {
        base.AddListeners();
        m_NextSingal.AddListener(SetNext);
        dragGestureSignal.AddListener(OnSceneDrag);
        m_FinishedSignal.AddListener(SpaFinished);
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        m_NextSingal.RemoveListener(SetNext);
        dragGestureSignal.RemoveListener(OnSceneDrag);
        m_FinishedSignal.RemoveListener(SpaFinished);
    }

    protected override void Start()
    {
        base.Start();
        m_NextSceneButton.Hide();
        m_CharacterControl = FindObjectOfType<SpaCharacterControl>();
        m_FinishList = new List<SpaCategory>();
    }

    public void InitCategory()
    {
        m_ButtonList = new List<SpaCategoryButton>();
        // A button's click handler is wired before the auto-select, so the Cleanser button is
        // clicked before it is added to m_ButtonList. Because m_SelectedButton is still null at
        // that point, the face-to-camera step in OnCategoryClick is skipped.
        foreach (var category in SpaData.GetCategory())
        {
            var button = SpaCategoryButton.Create(category, m_CategoryScroll.GridGroup.transform);
            button.onCategoryClick = OnCategoryClick;
            if (button.Category == SpaCategory.Cleanser)
            {
                OnCategoryClick(button);
            }
            m_ButtonList.Add(button);
        }
        // The scroll is sized only after all buttons exist.
        m_CategoryScroll.InitSize();
        CheckSelectStates();
    }

    private void OnCategoryClick(SpaCategoryButton button)
    {
        // Clicking the already selected button does nothing, so its step is not reset.
        if (m_SelectedButton == button) return;
        if (m_SelectedButton != null)
        {
            m_SelectedButton.SetUnSeclected();
        }
        button.SetSelected();

        // Runs only when leaving an earlier selection; leaving Nosestrip also stops that step's
        // guide.
        if (m_SelectedButton != null)
        {
            SpaData.CharacterControl.FaceToCamera();
            if (m_SelectedButton.Category == SpaCategory.Nosestrip)
            {
                FindObjectOfType<SpaNosestripControl>().StopsGuide();
            }
        }

        m_SelectedButton = button;
        // Every new step starts with rotation allowed and mask pasting off.
        SpaData.Instance.canDrag = true;
        SpaData.Instance.isPasteMask = false;
        // The category switch waits for the nozzle view to hide, so SetCategory and the
        // drag-button clear run after the nozzle is gone.
        m_NozzleView.Hide(() =>
        {
            SetCategory(button.Category);
            CCDragButton.Clear();
        });
    }

    /// <summary>
    /// Marks the finished category, rewards it once, then advances to category.GetNext() after the
    /// nozzle hides; finishing Perfume also lowers the plant.
    /// </summary>
    private void SetNext(SpaCategory category)
    {
        SetFinished(category);
        if (!m_FinishList.Contains(category))
        {
            m_FinishList.Add(category);
            GameSignal.Instance.ProcessBarAdd(GameData.Instance.GetSceneStar(GameSceneID.Spa, SceneStarState.Released));
        }
        SpaData.Instance.canDrag = true;
        SpaData.Instance.isPasteMask = false;
        if (category == SpaCategory.Perfume) m_PlantControl.Hide();
        m_NozzleView.Hide(() =>
        {
            SetCategory(category.GetNext());
        });
    }

    private void SetCategory(SpaCategory category)
    {
        // The paint kit is reset on every switch, so partial work from the previous step does not
        // carry over.
        SpaData.CharacterControl.DetailPaintKit.Reset();
        m_Category = category;
        CheckSelectStates();
        SpaData.CharacterControl.HidePouchGuide();
        if (category == SpaCategory.Cleanser)
        {
            SpaData.Instance.InitCleanserData();
            m_CharacterControl.InitCleaner();
        }
        else if (category == SpaCategory.Mask)
        {
            // Mask re-initialises the cleanser data as well as the mask data, then uses the same
            // cleaner setup as Cleanser.
            SpaData.Instance.InitCleanserData();
            SpaData.Instance.InitMaskData();
            m_CharacterControl.InitCleaner();
        }
        else if (category == SpaCategory.Pimple)
        {
            m_CharacterControl.InitPimple();
        }
        else if (category == SpaCategory.Concealer)
        {
            m_CharacterControl.InitConcealer();
        }
        else if (category == SpaCategory.Pouch)
        {
            m_CharacterControl.InitPouch();
        }

        // Cross is disabled only for Pimple and re-enabled for every other category.
        if(category == SpaCategory.Pimple)
        {
            SpaData.CharacterControl.Character.Animation.SetCrossEnable(false);
        }
        else
        {
            SpaData.CharacterControl.Character.Animation.SetCrossEnable(true);
        }

        // Dispatched after the step's data is set up; SpaPlantControl listens to swap its plant.
        m_CategorySignal.Dispatch(category);
        SpaData.CharacterControl.RotateEnable = true;
        SpaData.CharacterControl.SetEyeOpenEnable(true);
        SpaData.CharacterControl.FaceToCamera();
        CheckScorll();
    }

    /// <summary>
    /// Highlights every button whose category equals m_Category and unhighlights the rest; if none
    /// matches, m_SelectedButton keeps its old value.
    /// </summary>
    private void CheckSelectStates()
    {
        foreach (var button in m_ButtonList)
        {
            if (button.Category == m_Category)
            {
                button.SetSelected();
                m_SelectedButton = button;
            }
            else
            {
                button.SetUnSeclected();
            }
        }
    }

    /// <summary>
    /// Scrolls the grid only when the selected button leaves the visible band. If buttonY is -800
    /// with gridY 0, then end = 0 - (-800 + 710) + 79 = 169 and time = 169 / 100 * 0.3 ≈ 0.51 s.
    /// When buttonY is above 0, the grid returns to local y 0, and from gridY 200 that takes 0.6 s.
    /// Between -690 and 0 nothing moves.
    /// </summary>
    public void CheckScorll()
    {
        var grid = m_CategoryScroll.GridGroup;
        float gridY = grid.transform.localPosition.y;
        var cellSize = grid.cellSize;
        var trans = m_CategoryScroll.GetComponent<RectTransform>();
        float height = trans.GetHeight();

        float buttonY = gridY + m_SelectedButton.transform.localPosition.y;

        if(buttonY < -690f)//enter scroll area
        {
            float end = gridY - (buttonY + 710f) + 79f;
            float time = Mathf.Abs(gridY - end) / 100f * 0.3f;
            CCAction.MoveLocalY(grid.gameObject, end, time);
        }
        else if(buttonY > 0f)
        {
            float end = gridY - Mathf.Abs(m_SelectedButton.transform.localPosition.y + 158);
            //May cause pixel inmatch
            end = 0;
            float time = Mathf.Abs(gridY - end) / 100f * 0.3f;
            CCAction.MoveLocalY(grid.gameObject, end, time);
        }
    }

    /// <summary>
    /// Only the first button with the category is marked, and the all-finished check runs only when
    /// a match is found.
    /// </summary>
    private void SetFinished(SpaCategory category)
    {
        foreach (var button in m_ButtonList)
        {
            if (button.Category == category)
            {
                button.SetFinished();
                CheckAllFinished();
                break;
            }
        }
    }

    /// <summary>
    /// Stays latched once set, skipping the scan on later calls.
    /// </summary>
    private void CheckAllFinished()
    {
        if(m_Finished)
        {
            return;
        }


        bool finished = true;
        foreach (var button in m_ButtonList)
        {
            if(!button.IsFinished())
            {
                finished = false;
                break;
            }
        }

        if(finished)
        {
            m_Finished = true;
        }
    }

    /// <summary>
    /// Fraction of finished buttons, e.g. 3 of 8 gives 0.375; with no buttons the float division
    /// yields NaN.
    /// </summary>
    public float GetFinisehdScore()
    {
        int count = 0;
        foreach (var button in m_ButtonList)
        {
            if(button.IsFinished())
            {
                count++;
            }
        }
        return (float)count / m_ButtonList.Count;
    }

    #region Drag Scene
    /// <summary>
    /// Per-gesture flags set on Started and cleared on Finished.
    /// </summary>
    private bool isUGUITouched = false;
    private bool m_IsDragRotating = false;

    private bool m_InDragNozzle = false;
    private void OnSceneDrag(DragGesture pDragGesture)
    {
        switch (pDragGesture.Phase)
        {
            case ContinuousGesturePhase.Started:
                // A drag that starts on the UI collider sets neither flag, so Updated ignores it
                // and Finished only resets.
                isUGUITouched = CCCollider.IsTouchCollider(GameMainController.UICamera, m_UICollider);
                if (isUGUITouched) return;
                // A touch on the nozzle takes priority over rotating the character.
                m_InDragNozzle = m_NozzleView.IsTouch();
                if (m_InDragNozzle)
                {
                    SpaData.CharacterControl.FaceToCamera();
                    m_NozzleView.DragStart();
                }
                else
                {
                    m_IsDragRotating = true;
                }

                if(m_Category == SpaCategory.Nosestrip)
                {
                    FindObjectOfType<SpaNosestripControl>().StopsGuide();
                }

                if(m_Category == SpaCategory.Pouch)
                {
                    SpaData.CharacterControl.HidePouchGuide();
                }

                break;
            case ContinuousGesturePhase.Updated:
                if (m_IsDragRotating)
                {
                    // Rotates about y by -0.3 degrees per pixel, so a 100 px drag to the right
                    // turns the character -30 degrees; this happens only while canDrag is true.
                    if (SpaData.Instance.canDrag == true)
                        m_CharacterControl.Character.transform.Rotate(0, 
                            -pDragGesture.DeltaMove.x * 0.3f, 0);
                }
                else if (m_InDragNozzle)
                {
                    m_NozzleView.OnDrag(pDragGesture.Position);
                }
                break;
            case ContinuousGesturePhase.Finished:
                // Ending the gesture clears every flag so the next drag is classified afresh.
                if (m_InDragNozzle)
                {
                    m_NozzleView.DragEnd();
                    m_InDragNozzle = false;
                }
                isUGUITouched = false;
                m_IsDragRotating = false;
                break;
        }
    }

    private void SpaFinished()
    {
        // Reveals the next-scene button with its ping-pong and show effects.
        m_NextSceneButton.Show();
        m_NextSceneButton.PlayPingpong();
        m_NextSceneButton.PlayShowEffect();
    }
    #endregion

      
}
