using TabTale.Zenmenia;
using UnityEngine;

/// <summary>
/// Keyboard shortcuts for testing; they work only in test mode.
/// </summary>
public static class CCInput
{
    public static bool GetKeyDown(KeyCode pKey)
    {
        return GameData.TestMode && Input.GetKeyDown(pKey);
    }
}
