// Replacement for LeanTween: the hidden component whose Update drives every tween.
using UnityEngine;

public class LeanTweenRunner : MonoBehaviour
{
	private void Update()
	{
		LeanTween.Update();
	}
}
