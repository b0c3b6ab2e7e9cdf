/*
 * After a pickup and a 1.2-second delay, frees the parent's Poser and the food's physics, then
 * destroys the food and hands it to the MouseZoon found on move_target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DelayRemoveFood : MonoBehaviour {
	[HideInInspector] public Transform move_target; //食物的目的地
	Rigidbody foodBody;
	float resetDelay = 1.2f;
	// Use this for initialization
	void Start () {
		foodBody = GetComponent<Rigidbody> ();
	}
	
	void OnPickUp (Transform t)
	{
		// Restarting the timer on each pickup leaves only one pending reset.
		StopAllCoroutines();
		StartCoroutine(ResetObject(resetDelay));
	}
	
	IEnumerator ResetObject(float resetTime)
	{
		yield return new WaitForSeconds (resetTime);
		
		RootMotion.FinalIK.Poser poser = transform.parent.GetComponent<RootMotion.FinalIK.Poser>();
		if (poser != null) {
			poser.poseRoot = null;
			poser.weight = 0;
		}

		if (foodBody != null) {
			foodBody.isKinematic = false;
		}
		
		// Destroy is deferred to the end of the frame, so OnPickUp below still gets a usable
		// object.
		Destroy(gameObject);
		move_target.GetComponent<MouseZoon>().OnPickUp(gameObject);
	}
}
