using UnityEngine;

/// <summary>
/// Full-screen blocker on top of the UI: while it is shown, touches do not reach the scene.
/// </summary>
public class ScreenMaskControl : MonoBehaviour
{
    public bool IsMaskPresent
    {
        get { return gameObject.activeSelf; }
    }

    public void SetTouchEnable(bool enable)
    {
        gameObject.SetActive(!enable);
    }
}
