/*
 * On a person's child: Start links it to the parent's PeopleAI and hands that AI this box, and a
 * trigger touch by a tag in carTagList crashes a person not yet crashed.
 */
using UnityEngine;

public class PeopleCollider : MonoBehaviour {
	private Controller controller;
	PeopleAI ai;
	void Start () {
		controller = GameObject.FindGameObjectWithTag ("GameController").GetComponent<Controller> ();
		ai = transform.parent.gameObject.GetComponent<PeopleAI> ();
		ai.box = gameObject.GetComponent<BoxCollider> ();
	}

	private void OnTriggerEnter(Collider col){
		foreach (string s in controller.carTagList) {
			if (col.gameObject.tag.Equals (s) && !ai.crashed) {
				ai.Crash ();
			}
		}
	}
}
