/*
 * Holds a static RegistNotification method whose body does nothing.
 */
using TabTale;
using UnityEngine;


public class RequestRegistLocalNotification 
{
    public static void RegistNotification()
    {

    }
}
