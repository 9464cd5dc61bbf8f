using UnityEngine;

/// <summary>
/// Static forms of the one-axis position setters.
/// </summary>
public static class CCPosition
{
    public static void SetLocal_X(Transform pTrans, float x)
    {
        pTrans.SetLocal_X(x);
    }

    public static void SetLocal_Y(Transform pTrans, float y)
    {
        pTrans.SetLocal_Y(y);
    }

    public static void Set_Y(Transform pTrans, float y)
    {
        pTrans.Set_Y(y);
    }
}
