using UnityEngine;

public static class CCLog
{
    // A short message to the player; here it goes to the log.
    public static void ShowPopMsg(string pMsg, float pSeconds)
    {
        Debug.Log("Message (" + pSeconds + " s): " + pMsg);
    }
}
