/*
 * Destroys itself after LiftTime seconds. Setting Flower resolves the bone names under that
 * transform. When flowCharacter is set, Update moves each effect object to its bone's position
 * plus offSetPos, flattening y to 0 unless flowY is set.
 */
using UnityEngine;
using TabTale;


public class PartyEffect : MonoBehaviour {
	[SerializeField]
	private float LiftTime;

	public bool flowCharacter;
	public bool flowY;
	public string[] flowerBoneName;
	[SerializeField]
	private Transform[] flowerBone;
	[SerializeField]
	private Transform[] flowerObject;
	[SerializeField]
	private Vector3 offSetPos;

	private Transform _flower;
	public Transform Flower{
		set{
			_flower = value;
			InitFlowerBone ();
		}
	}

	void Start () {
		Destroy (gameObject, LiftTime);
	}

	protected virtual void Update () {
		if (!flowCharacter) {
			return;
		}
		if(flowerBone == null || flowerBone.Length <= 0){
			return;
		}
		// i advances only for non-null bones, so the flowerObject entries pair with the found
		// bones in order.
		var i = 0;
		foreach (var item in flowerBone) {
			if (item == null) {
				continue;
			}
			var pos = item.transform.position;
			if (!flowY) {
				pos.y = 0;
			}
			pos += offSetPos;
			flowerObject [i].position = pos;
			i++;
		}
	}

	protected virtual void InitFlowerBone(){
		flowerBone = new Transform[flowerBoneName.Length];
		var i = 0;
		foreach (var item in flowerBoneName) {
			// Stops at the first null or empty name, leaving the later bone slots null.
			if (string.IsNullOrEmpty (item)) {
				return;
			}
			flowerBone[i] =  _flower.FindNode (item, true);
			i++;
		}
	}

}
