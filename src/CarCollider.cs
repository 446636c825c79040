/*
 * Crash detector on the car's body collider. On Start it hands its BoxCollider to the parent AI.
 * Any trigger entry by an object whose tag is in controller.allTagList crashes the car once and
 * turns the collider solid.
 */
using UnityEngine;

public class CarCollider : MonoBehaviour {
	private Controller controller;
	AI ai;
	void Start () {
		controller = GameObject.FindGameObjectWithTag ("GameController").GetComponent<Controller> ();
		ai = transform.parent.gameObject.GetComponent<AI> ();
		ai.box = gameObject.GetComponent<BoxCollider> ();
	}

	private void OnTriggerEnter(Collider col){
		foreach (string s in controller.allTagList) {
			if (col.gameObject.tag.Equals (s) && !ai.crashed) {
				ai.Crash ();
				// Turning the collider into a non-trigger makes the wreck collide physically.
				gameObject.GetComponent<BoxCollider> ().isTrigger = false;
			}
		}
	}
}
