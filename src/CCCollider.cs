using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hit tests of screen points against colliders.
/// </summary>
public static class CCCollider
{
    public static bool GetHitEnable(Collider pCollider, Vector3 pScreenPos, Camera pCamera = null)
    {
        RaycastHit hit;
        Camera camera = pCamera != null ? pCamera : Camera.main;
        return pCollider.Raycast(camera.ScreenPointToRay(pScreenPos), out hit, float.MaxValue);
    }

    // Whether the pointer is over the collider.
    public static bool IsTouchCollider(Camera pCamera, Collider pCollider)
    {
        return GetHitEnable(pCollider, Input.mousePosition, pCamera);
    }

    public static RaycastHit GetColliderHit(this Collider pCollider, Vector3 pScreenPos)
    {
        RaycastHit hit;
        pCollider.Raycast(Camera.main.ScreenPointToRay(pScreenPos), out hit, float.MaxValue);
        return hit;
    }

    /// <summary>
    /// Components of type T on every collider under the screen point.
    /// </summary>
    public static List<T> GetComponents<T>(Camera pCamera, Vector3 pScreenPos)
    {
        List<T> result = new List<T>();
        foreach (RaycastHit hit in Physics.RaycastAll(pCamera.ScreenPointToRay(pScreenPos)))
        {
            T component = hit.collider.GetComponent<T>();
            if (component != null)
                result.Add(component);
        }
        return result;
    }
}
