/*
 * Runs the cucumber mask step by counting SpaPasteButton children up as they are pasted and down
 * as they are removed. Once the cleanser is finished and at least two are placed,
 * CheckFaceFinished lowers the plant and spawns a tray whose slots receive the cucumbers for
 * removal. When the count falls back to zero, the tray goes, the nozzle returns, and dragging and
 * eye opening are re-enabled. OnDestroy removes the tray and the cucumber objects.
 */
using UnityEngine;

public class SpaMaskControl : MonoBehaviour {

    [SerializeField]
    private GameObject m_CucumberParent;
    [SerializeField]
    private GameObject m_MaskParent;

    private SpaPlantControl m_PlantControl;

    [SerializeField]
    private SpaTrayView m_TrayPrefab;
    private SpaTrayView m_Tray;

	// Use this for initialization
	void Start () 
    {
        // The plant control comes from a parent, and the cucumbers are every SpaPasteButton below
        // this object.
        m_PlantControl = GetComponentInParent<SpaPlantControl>();
        m_Cucumbers = GetComponentsInChildren<SpaPasteButton>();
        foreach (var cucmber in m_Cucumbers)
        {
            cucmber.onPasteFinished = (button) =>
            {
                AddCucumber();
                CheckFaceFinished();
            };

            cucmber.onRemoveFinished = (button) =>
            {
                RemoveCucumber();
                if(IsCucumberRemoveFinished())
                {
                    ShowNozzel();
                    SpaData.Instance.isPasteMask = false;
                    SpaData.Instance.canDrag = true;
                    SpaData.CharacterControl.SetEyeOpenEnable(true);
                }
            };
        }
    }

    void OnDestroy()
    {
        if(m_Tray != null)
        {
            Destroy(m_Tray.gameObject);
            m_Tray = null;
        }

        if(m_Cucumbers != null)
        {
            foreach (var cucmber in m_Cucumbers)
            {
                if(cucmber != null)
                {
                    Destroy(cucmber.gameObject);
                }
            }
            m_Cucumbers = null;
        }
    }

    public void ShowNozzel()
    {
        // The tray is destroyed only after its hide animation, but the nozzle is shown straight
        // away.
        if(m_Tray != null)
        {
            m_Tray.Hide(()=>
            {
                Destroy(m_Tray.gameObject);
                m_Tray = null;
            });
        }

        
        m_PlantControl.nozzle.Show();
    }

    public void CheckFaceFinished()
    {
        if (!SpaData.Instance.IsCleaserFinished()) return;
        if (!IsCucumberAddFinished()) return;
        // m_finisehd makes the tray spawn at most once per instance.
        if (m_finisehd) return;

        m_finisehd = true;
        CCDragButton.m_CurDrag = null;
        GameMainController.Instance.SetTouchEnable(true);
        m_PlantControl.Hide();
        var tray = Instantiate<GameObject>(m_TrayPrefab.gameObject);
        // Parented beside the plant control, keeping its local layout.
        tray.transform.SetParent(m_PlantControl.transform.parent, false);
        m_Tray = tray.GetComponent<SpaTrayView>();
        m_Tray.Show(()=>
        {
            // Cucumber i is sent to tray slot i once the tray has finished showing.
            for (int i = 0; i < m_Cucumbers.Length; i++)
            {
                m_Cucumbers[i].PrepareRemove(m_Tray.GetIconPosTrans(i));
            }
        });
    }

    #region Cucmber control
    private SpaPasteButton[] m_Cucumbers;
    private bool m_finisehd;
    private int m_Cucumbercount;
    private void AddCucumber()
    {
        m_Cucumbercount++;
    }

    private void RemoveCucumber()
    {
        m_Cucumbercount--;
    }

    private bool IsCucumberAddFinished()
    {
        // Two placed cucumbers complete the face; removal completes at zero or below.
        return m_Cucumbercount >= 2;
    }
    private bool IsCucumberRemoveFinished()
    {
        return m_Cucumbercount <= 0;
    }
    #endregion

    public void HideMask()
    {
        m_MaskParent.gameObject.SetActive(false);
        // The mask's local x is reset to 0 as it is hidden.
        m_MaskParent.transform.SetLocal_X(0);
    }

    public void HideCucumber()
    {
        m_CucumberParent.gameObject.SetActive(false);
    }
}
