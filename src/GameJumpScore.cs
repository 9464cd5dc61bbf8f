/*
 * Spawns a floating "+score" label under a parent, slides its text up 70 local units over half a
 * second, then destroys the spawned object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
public class GameJumpScore : MonoBehaviour 
{
	[SerializeField] Text m_Text;

	public static GameJumpScore Create(int score,Transform parent)
	{
		GameObject game = CCLoad.LoadGameObject("JumpScore",parent,true);
		GameJumpScore jumpScore = game.GetComponent<GameJumpScore>();
		jumpScore.SetScore(score);
		jumpScore.Play();
		return jumpScore;
	}

	public void SetScore(int score)
	{
		m_Text.text = "+"+score;
	}

	public void Play()
	{
		StartCoroutine(StartPlay());
	}


	/// <summary>
	/// The 0.5-second wait matches the tween, so the object is destroyed only after the rise
	/// finishes.
	/// </summary>
	IEnumerator StartPlay()
	{
		LeanTween.moveLocalY(m_Text.gameObject,70,0.5f);
		yield return new WaitForSeconds(0.5f);
		Destroy(this.gameObject);

	}
}
