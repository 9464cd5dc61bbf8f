using UnityEngine;

/// <summary>
/// Scene object through which the views reach device plugins.
/// </summary>
public class GamePluginManager : MonoBehaviour
{
    public void RegistNotification()
    {
        RequestRegistLocalNotification.RegistNotification();
    }
}
