using UnityEngine;

/// <summary>
/// Full-screen blocker on top of the UI: while it is shown, touches do not reach the scene. Touch
/// is enabled until SetTouchEnable(false) is called.
/// </summary>
public class ScreenMaskControl : MonoBehaviour
{
    bool m_MaskPresent;

    public bool IsMaskPresent
    {
        get { return m_MaskPresent; }
    }

    public void SetTouchEnable(bool enable)
    {
        m_MaskPresent = !enable;
        gameObject.SetActive(!enable);
    }
}
