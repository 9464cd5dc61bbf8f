/*
 * A component that only holds a tipTrans transform reference for other scripts to read.
 */
using UnityEngine;
public class MakeupUITip : MonoBehaviour {
	public Transform tipTrans;
}
