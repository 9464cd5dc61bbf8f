/*
 * Helpers that change one axis of a transform's local or world position and keep the other two,
 * resize a RectTransform through its offsets, and find descendants by name. Each axis setter
 * copies the position, changes one component and writes it back, because the position property
 * returns a copy. The width and height setters both go through SetSize.
 */
using UnityEngine;

/// <summary>
/// Sets one axis of a transform's position, the size of a RectTransform, and finds children by name.
/// </summary>
public static class CCTransformExtensions
{
    public static void SetLocal_X(this Transform pTrans, float x)
    {
        Vector3 pos = pTrans.localPosition;
        pos.x = x;
        pTrans.localPosition = pos;
    }

    public static void SetLocal_Y(this Transform pTrans, float y)
    {
        Vector3 pos = pTrans.localPosition;
        pos.y = y;
        pTrans.localPosition = pos;
    }

    public static void SetLocal_Z(this Transform pTrans, float z)
    {
        Vector3 pos = pTrans.localPosition;
        pos.z = z;
        pTrans.localPosition = pos;
    }

    public static void AddLocal_Y(this Transform pTrans, float y)
    {
        // Adds to the current local y, so 5 moves a child at y 10 to 15.
        SetLocal_Y(pTrans, pTrans.localPosition.y + y);
    }

    public static void Set_X(this Transform pTrans, float x)
    {
        Vector3 pos = pTrans.position;
        pos.x = x;
        pTrans.position = pos;
    }

    public static void Set_Y(this Transform pTrans, float y)
    {
        Vector3 pos = pTrans.position;
        pos.y = y;
        pTrans.position = pos;
    }

    public static float GetWidth(this RectTransform pTrans)
    {
        return pTrans.rect.width;
    }

    public static float GetHeight(this RectTransform pTrans)
    {
        return pTrans.rect.height;
    }

    public static void SetWidth(this RectTransform pTrans, float width)
    {
        // Keeps the current height and changes only the width.
        pTrans.SetSize(new Vector2(width, pTrans.rect.height));
    }

    public static void SetHeight(this RectTransform pTrans, float height)
    {
        pTrans.SetSize(new Vector2(pTrans.rect.width, height));
    }

    /// <summary>
    /// Resizes around the pivot by moving both offsets.
    /// </summary>
    public static void SetSize(this RectTransform pTrans, Vector2 pSize)
    {
        Vector2 delta = pSize - pTrans.rect.size;
        // With pivot x 0.5, growing the width from 100 to 140 gives a delta of 40: offsetMin.x
        // moves by -20 and offsetMax.x by +20, so the pivot stays in place. With pivot x 0, only
        // the right edge moves, by 40.
        pTrans.offsetMin = pTrans.offsetMin - new Vector2(delta.x * pTrans.pivot.x, delta.y * pTrans.pivot.y);
        pTrans.offsetMax = pTrans.offsetMax + new Vector2(delta.x * (1f - pTrans.pivot.x), delta.y * (1f - pTrans.pivot.y));
    }

    /// <summary>
    /// The child with the name, searched through all descendants when pRecursive is set; null when
    /// there is none.
    /// </summary>
    public static Transform FindNode(this Transform pTrans, string pName, bool pRecursive)
    {
        foreach (Transform child in pTrans)
        {
            if (child.name == pName)
                return child;
            // The search is depth-first: a child's whole subtree is searched before its next
            // sibling, so the first match in that order is returned.
            Transform found = pRecursive ? child.FindNode(pName, true) : null;
            if (found != null)
                return found;
        }
        return null;
    }
}
