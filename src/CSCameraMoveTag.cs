/*
 * A component whose Start and Update are both empty, so it adds no behavior.
 */
using UnityEngine;

public class CSCameraMoveTag : MonoBehaviour
{
	void Start ()
	{
		
	}
	
	void Update ()
	{
		
	}
}
