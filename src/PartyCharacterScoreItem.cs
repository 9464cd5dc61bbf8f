/*
 * Animates one score row. Awake caches the line's designed fill and calls Init, which hides the
 * point, name and score text, empties both bars and rolls a score. Play then pops these pieces in
 * and fills the bars in timed steps.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PartyCharacterScoreItem : MonoBehaviour {

    [SerializeField]
    private GameObject m_Point;
    [SerializeField]
    private GameObject m_NameRoot;
    [SerializeField]
    private Image m_Line;
    [SerializeField]
    private Text m_TextScore;
    [SerializeField]
    private Image m_ProcessScore;

    private float m_LinePercent;
    private int m_Score;
    private float m_ScorePercent;

    private void Awake() {

        // Cached before Init zeroes the fill, so Play can refill the line to its designed amount.
        m_LinePercent = m_Line.fillAmount;
        Init();
    }

    private void Start() {
    }

    public void Init() {
        m_Point.transform.localScale = UnityEngine.Vector3.zero;
        m_NameRoot.transform.localScale = UnityEngine.Vector3.zero;
        m_TextScore.transform.localScale = UnityEngine.Vector3.zero;

        m_Line.fillAmount = 0;
        m_ProcessScore.fillAmount = 0;
        // Integer Random.Range excludes 500, so scores run from 200 to 499; for example, 350 gives
        // a bar fill of 0.7 and the text +350likes.
        m_Score = UnityEngine.Random.Range(200, 500);
        m_ScorePercent = m_Score / 500f;

        m_TextScore.text = string.Format("+{0}likes", m_Score);
    }

    public IEnumerator Play() {

        LeanTween.scale(m_Point, Vector3.one, 0.3f);
        LeanTween.value(m_Line.gameObject, (percent) => {
            m_Line.fillAmount = (percent * m_LinePercent);
        }, 0, 1, 0.4f).setEase(LeanTweenType.easeInSine);
        yield return new WaitForSeconds(0.3f);

        LeanTween.scale(m_NameRoot, Vector3.one, 0.3f).setEase(LeanTweenType.easeInSine);
        LeanTween.scale(m_TextScore.gameObject, Vector3.one, 0.3f).setEase(LeanTweenType.easeInSine);
        yield return new WaitForSeconds(0.3f);

        // Started with no wait after it, so the coroutine ends before this 0.5 s fill completes.
        LeanTween.value(m_Line.gameObject, (percent) => {
            m_ProcessScore.fillAmount = (percent * m_ScorePercent);
        }, 0, 1, 0.5f).setEase(LeanTweenType.easeInSine);
	}
}
