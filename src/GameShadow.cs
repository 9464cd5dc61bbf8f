using UnityEngine;

/// <summary>
/// Blob shadow on the ground under a character. It follows the character, or one of its bones once
/// SetFollowRootTrans is called; with followY off it stays at the character's own height.
/// </summary>
public class GameShadow : MonoBehaviour
{
    private Transform m_Follow;
    private Transform m_FollowRoot;

    /// <summary>
    /// Added to the followed position.
    /// </summary>
    public Vector3 RootOffset;
    /// <summary>
    /// Lifts the shadow above (or below) the ground it is on.
    /// </summary>
    public float OffsetY;
    public bool followY = true;

    public static GameShadow Create(Transform follow, Transform parent)
    {
        GameObject go = CCLoad.LoadGameObject("character_shadow", parent, true);
        GameShadow shadow = go.AddComponent<GameShadow>();
        shadow.m_Follow = follow;
        shadow.LateUpdate();
        return shadow;
    }

    public void SetScale(Vector3 scale)
    {
        transform.localScale = scale;
    }

    public void ResetRootOffset()
    {
        RootOffset = Vector3.zero;
    }

    public void SetFollowRootTrans(Transform root)
    {
        m_FollowRoot = root;
    }

    private void LateUpdate()
    {
        if (m_Follow == null)
            return;
        Transform target = m_FollowRoot != null ? m_FollowRoot : m_Follow;
        Vector3 pos = target.position + RootOffset;
        if (!followY)
            pos.y = m_Follow.position.y;
        pos.y += OffsetY;
        transform.position = pos;
    }
}
