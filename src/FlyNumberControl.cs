/*
 * Spawns a floating text label under a parent at a small random offset. For gains it tints the
 * label; it then drifts the label up, fades it out and destroys it. Create loads the prefab and
 * calls Init, which sets the text and colour and starts the Play coroutine. The whole life lasts
 * 0.6 seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using TabTale;

public class FlyNumberControl : GameView {
    [SerializeField]
    private Text m_text;

    public static void Create(string pText, Transform pParent,bool pIsAdd=true)
    {
        FlyNumberControl flyNumber = CCLoad.LoadResource<FlyNumberControl>("FlyNumber", pParent);
        flyNumber.transform.localPosition = new Vector2(UnityEngine.Random.Range(-5f, 5f), UnityEngine.Random.Range(-5f, 5f));
        flyNumber.Init(pText,pIsAdd);
    }

    public void Init(string pText,bool pIsAdd)
    {
        m_text.text = pText;
        if (pIsAdd)
        {
            // Gains get a yellow tint given as 0–255 channels; losses keep the colour the text
            // component already has.
            m_text.color = CCTool.Color255To1(246, 244, 99, 255);
        }
        StartCoroutine(Play());
    }

    /// <summary>
    /// Play 增加 減少Gold
    /// 文字往上移動 淡出
    /// </summary>
    private IEnumerator Play()
    {
        float animeTime = 0.6f;
        CCAction.MoveLocalY(gameObject, transform.localPosition.y + 60, animeTime, LeanTweenType.linear); //文字飛行
        yield return new WaitForSeconds(0.3f);

        Color color = m_text.color;
        color.a = 0;
        // The fade starts 0.3 s in and lasts the remaining 0.3 s, so it ends when the upward move
        // does.
        LeanTween.textColor(gameObject.GetComponent<RectTransform>(), color, animeTime - 0.3f); //淡出
        yield return new WaitForSeconds(animeTime);
        Destroy(gameObject);
    }
}
