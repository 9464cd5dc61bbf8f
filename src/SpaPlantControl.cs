/*
 * Slides the tool plant between its starting local position and one raised by m_ShowOffset.
 * Whenever SpaCategorySignal names a new category, it swaps the loaded plant. A switch moves down,
 * destroys the old plant, loads the named one under this transform, then moves up, with m_mask
 * active throughout. m_IsMoving serialises movement, so each MoveTo waits for the current one to
 * end.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using TabTale;

public class SpaPlantControl : GameView {

    [Inject]
    public SpaCategorySignal m_CategorySignal { get; set; }

    private SpaCategory m_CurCategory;

    private GameObject m_Plant;

    [SerializeField]
    private Vector3 m_ShowOffset = new Vector3(0, 224, 0);

    private Vector3 m_HidePos;
    private Vector3 m_ShowPos;

    [SerializeField]
    private GameObject m_mask;

    private float m_ShowDistance;
    protected override void OnRegister()
    {
        base.OnRegister();
        // The hidden position is wherever the object sits at registration, and the shown position
        // is that plus the offset.
        m_HidePos = transform.localPosition;
        m_ShowPos = m_HidePos + m_ShowOffset;
        m_ShowDistance = m_ShowOffset.magnitude;
    }

    protected override void AddListeners()
    {
        base.AddListeners();
        m_CategorySignal.AddListener(OnCategoryClick);
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        m_CategorySignal.RemoveListener(OnCategoryClick);
    }

    private void OnCategoryClick(SpaCategory category)
    {
        if (category == m_CurCategory)
        {
            return;
        }
        m_CurCategory = category;
        // A new category stops any pending switch before starting its own.
        if (m_SwitchPlantCoroutine != null)
        {
            StopCoroutine(m_SwitchPlantCoroutine);
            m_SwitchPlantCoroutine = null;
        }
        m_SwitchPlantCoroutine = StartCoroutine(SwitchPlant(category.GetPlantName()));

    }
    private bool m_IsMoving;
    private Coroutine m_SwitchPlantCoroutine;

    public GameSpaNozzleItemView nozzle;

    IEnumerator SwitchPlant(string plantName)
    {
        //Move down
        while(m_IsMoving)
        {
            yield return new WaitForEndOfFrame();
        }
        m_mask.gameObject.SetActive(true);
        yield return StartCoroutine(MoveTo(m_HidePos));
        //change plant
        if (m_Plant != null)
        {
            Destroy(m_Plant);
            m_Plant = null;
        }
        
        // An empty plant name leaves no plant loaded.
        if (!string.IsNullOrEmpty(plantName))
            m_Plant = CCLoad.LoadGameObject(plantName, transform, true);
        
        //Move up
        yield return StartCoroutine(MoveTo(m_ShowPos));
        m_SwitchPlantCoroutine = null;
        m_mask.gameObject.SetActive(false);
    }

    IEnumerator MoveTo(Vector3 pos)
    {
        while(m_IsMoving)
        {
            yield return new WaitForEndOfFrame();
        }
        m_IsMoving = true;
        // Duration scales with distance, so the full offset of 224 takes 0.3 s and half of it
        // takes 0.15 s.
        var time = 0.3f * Vector3.Distance(transform.localPosition, pos) / m_ShowDistance;
        LeanTween.moveLocal(gameObject, pos, time).setEase(LeanTweenType.easeOutQuad);
        yield return new WaitForSeconds(time);

        m_IsMoving = false; 
    }

    /// <summary>
    /// Leaves m_mask active, since only SwitchPlant turns it off.
    /// </summary>
    public void Hide()
    {
        m_mask.gameObject.SetActive(true);
        StartCoroutine(MoveTo(m_HidePos));
    }
}
