using UnityEngine;

public class ParticleAutoDestory : MonoBehaviour
{

	// Update is called once per frame
	void Update ()
	{
		// Runs every frame: with no ParticleSystem on this object it does nothing, otherwise the
		// object is destroyed once the system is no longer alive.
		if (gameObject.GetComponent<ParticleSystem> () == null)
			return;
		if (!gameObject.GetComponent<ParticleSystem> ().IsAlive ()) {
			Destroy (this.gameObject);
		}
	}
}
