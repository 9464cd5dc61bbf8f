/*
 * Holds inspector-assigned references to the main bone, head and head decoration objects, exposing
 * them as read-only properties.
 */
using UnityEngine;

public class CCCharacterBoneControl : MonoBehaviour
{
    [SerializeField]
    private GameObject m_MainBone;
    [SerializeField]
    private GameObject m_Head;
    [SerializeField]
    private GameObject[] m_HeadDecos;

    public GameObject MainBone { get { return m_MainBone; } }
    public GameObject Head { get { return m_Head; } }
    public GameObject[] HeadDecos { get { return m_HeadDecos; } }
}
