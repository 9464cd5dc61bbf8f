/*
 * Sets a fill image's fillAmount directly from setPer; Unity clamps it to 0–1.
 */
using UnityEngine;
using UnityEngine.UI;

public class HairSalonChangeColorLoadingControl : MonoBehaviour {

    public RectTransform rect;
    public Image fill;

    public void setPer(float value)
    {
        fill.fillAmount = value;
    }

}
