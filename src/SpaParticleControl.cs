/*
 * Registers itself on SpaData and places the pimple, steam and perfume particles at world points
 * converted from screen positions by this object's camera, at depth 3.2 for pimples and 1 for the
 * others.
 */
using UnityEngine;

public class SpaParticleControl : MonoBehaviour {

    [SerializeField]
    private ParticleSystem m_pimple;
    [SerializeField]
    private ParticleSystem m_Steam;

    [SerializeField]
    private ParticleSystem m_Perfume;

    private Camera m_Camera;
	// Use this for initialization
	void Start () {
        SpaData.Instance.m_Particle = this;
        m_Camera = GetComponent<Camera>();
	}

    public void ShowPimple(Vector3 screenPos)
    {
        var pos = screenPos;
        pos.z = 3.2f;
        m_pimple.transform.position = m_Camera.ScreenToWorldPoint(pos);
        m_pimple.Play();
    }

    /// <summary>
    /// Steam is started once until HideSteam clears this flag, while each call still moves it.
    /// </summary>
    private bool InShowSteam;

    public void ShowSteam(Vector3 screenPos)
    {
        var pos = screenPos;
        pos.z = 1;
        m_Steam.transform.position = m_Camera.ScreenToWorldPoint(pos);
        if (!InShowSteam)
        {
            InShowSteam = true;
            m_Steam.Play();
        }
    }

    public void HideSteam()
    {

        m_Steam.Stop();
        InShowSteam = false; 
    }

    public void ShowPerfume(Vector3 screenPos)
    {

        var pos = screenPos;
        pos.z = 1;
        m_Perfume.transform.position = m_Camera.ScreenToWorldPoint(pos);
        // Perfume relies on the system's own isPlaying instead of a flag.
        if (!m_Perfume.isPlaying)
        {
            m_Perfume.Play();
        }
    }

    public void HidePerfume()
    {
        m_Perfume.Stop();
         
    }
}
