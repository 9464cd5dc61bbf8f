/*
 * Fills one category's bar and score text from zero up to its score out of 100 when PlayScore
 * runs, after a delay set per item.
 */
using UnityEngine;
using UnityEngine.UI;

using TabTale;


public class PartyScoreItem : MonoBehaviour{

	[SerializeField] private PartyScoreCategory m_Category;
	[SerializeField] private Image m_Preogress;
	[SerializeField] private Text m_ScoreText;
	private int m_Score;
	private int m_MaxScore = 100;
	[ SerializeField] private float DelayTime ;
	void Awake()
	{
		m_Preogress.fillAmount = 0;
		m_ScoreText.text = "0";
		m_Score = PartyData.Instance.GetCategoryScore(m_Category);
	}

	public void PlayScore()
	{
		// Fill and duration both scale with the score: 60 gives fill 0.6 over 0.6 s.
		float ratio = (float)m_Score/(float)m_MaxScore;
		float time = ratio*1;
		LeanTween.value(gameObject, (percent) =>{
			this.m_Preogress.fillAmount = percent; 
			// The clamp keeps the rounded-up text from passing the real score.
			this.m_ScoreText.text = Mathf.Clamp(Mathf.CeilToInt(percent*m_MaxScore), 0, m_Score).ToString();
        }, 0, ratio,time).setDelay(DelayTime);
	}


}
