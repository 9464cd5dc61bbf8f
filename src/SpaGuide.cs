/*
 * Shows every guide icon, then hides the icons whose indices are listed; a null list leaves all
 * icons unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpaGuide : MonoBehaviour {

    [SerializeField]
    private List<GameObject> m_Icons;

    public void InitState(List<int> list)
    {
        if (list == null) return;

        foreach (var icon in m_Icons)
        {
            icon.SetActive(true);
        }

        foreach (var index in list)
        {
            m_Icons[index].SetActive(false);
        }
    }
}
