/*
 * Lays out the decorative pattern and line graphics of the two transition panels. Start hides each
 * element's parent by scaling it to zero, and lays everything out at once if initInStart is set.
 * Otherwise SceneSwitchControl calls InitUIs after placing the panels at their closed position.
 * InitUIs restores the parents' scale, centres and stretches the lines between centerPoint and
 * each side point, and reparents each element onto its side's background so it moves with that
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class SceneSwitchUISetting : MonoBehaviour
{
    public GameObject centerPoint;
    public GameObject leftPoint;
    public GameObject rightPoint;
    public GameObject[] leftPatternUIs;
    public GameObject[] leftLineUIs;
    public GameObject[] rightPatternUIs;
    public GameObject[] rightLineUIs;
    public GameObject leftBg;
    public GameObject rightBg;
    public bool initInStart;

    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < leftPatternUIs.Length; i++)
        {
            // The parent is scaled rather than the element, because InitUIs later moves the
            // element off that parent.
            leftPatternUIs[i].transform.parent.localScale = Vector3.zero;
        }
        for (int i = 0; i < leftLineUIs.Length; i++)
        {
            leftLineUIs[i].transform.parent.localScale = Vector3.zero;
        }
        for (int i = 0; i < rightPatternUIs.Length; i++)
        {
            rightPatternUIs[i].transform.parent.localScale = Vector3.zero;
        }
        for (int i = 0; i < rightLineUIs.Length; i++)
        {
            rightLineUIs[i].transform.parent.localScale = Vector3.zero;
        }
        if(this.initInStart)
            InitUIs();
    }

    public void InitUIs()
    {
        // The line centre is the world-space midpoint between the centre point and the side point,
        // so x = 0 and x = -4 give -2.
        float leftLineCenterX = (centerPoint.transform.position.x + leftPoint.transform.position.x) / 2;
        // The width is the centre's distance in the side point's local space plus 2, so 300 local
        // units apart gives 302.
        float leftLineWidth = Mathf.Abs(leftPoint.transform.InverseTransformPoint(centerPoint.transform.position).x) + 2;
        float rightLineCenterX = (centerPoint.transform.position.x + rightPoint.transform.position.x) / 2;
        float rightLineWidth = Mathf.Abs(rightPoint.transform.InverseTransformPoint(centerPoint.transform.position).x) + 2;
        for (int i = 0; i < leftPatternUIs.Length; i++)
        {
            leftPatternUIs[i].transform.parent.localScale = Vector3.one;
            // The parent's scale is restored before reparenting. SetParent keeps world position by
            // default, so the element stays where it appeared.
            leftPatternUIs[i].transform.SetParent(leftBg.transform);
        }
        for (int i = 0; i < leftLineUIs.Length; i++)
        {
            leftLineUIs[i].transform.parent.localScale = Vector3.one;
            Vector3 tempPos = leftLineUIs[i].transform.position;
            tempPos.x = leftLineCenterX;
            leftLineUIs[i].transform.position = tempPos;
            SetWidth(leftLineUIs[i].GetComponent<RectTransform>(), leftLineWidth);
            leftLineUIs[i].transform.SetParent(leftBg.transform);
        }
        for (int i = 0; i < rightPatternUIs.Length; i++)
        {
            rightPatternUIs[i].transform.parent.localScale = Vector3.one;
            rightPatternUIs[i].transform.SetParent(rightBg.transform);
        }
        for (int i = 0; i < rightLineUIs.Length; i++)
        {
            rightLineUIs[i].transform.parent.localScale = Vector3.one;
            Vector3 tempPos = rightLineUIs[i].transform.position;
            tempPos.x = rightLineCenterX;
            rightLineUIs[i].transform.position = tempPos;
            SetWidth(rightLineUIs[i].GetComponent<RectTransform>(), rightLineWidth);
            rightLineUIs[i].transform.SetParent(rightBg.transform);
        }
    }

    void SetSize(RectTransform trans, Vector2 newSize)
    {
        Vector2 oldSize = trans.rect.size;
        Vector2 deltaSize = newSize - oldSize;
        // Resizes the rect around its pivot. With pivot 0.5, widening from 100 to 120 moves
        // offsetMin.x by -10 and offsetMax.x by +10.
        trans.offsetMin = trans.offsetMin - new Vector2(deltaSize.x * trans.pivot.x, deltaSize.y * trans.pivot.y);
        trans.offsetMax = trans.offsetMax + new Vector2(deltaSize.x * (1f - trans.pivot.x), deltaSize.y * (1f - trans.pivot.y));
    }

    void SetWidth(RectTransform trans, float newSize)
    {
        SetSize(trans, new Vector2(newSize, trans.rect.size.y));
    }

    void SetHeight(RectTransform trans, float newSize)
    {
        SetSize(trans, new Vector2(trans.rect.size.x, newSize));
    }

}
