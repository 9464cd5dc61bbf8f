// Stand-in for the RapidBlurEffect camera image effect: holds its settings, draws nothing.
using UnityEngine;

public class RapidBlurEffect : MonoBehaviour
{
	public float BlurSpreadSize;
	public int BlurIterations;
	public int DownSampleNum;
}
