/*
 * Front sensor for a car or a pedestrian. Any collider on the parent's layer that enters or stays
 * sets busy, leaving clears it, and the value is pushed into the owning AI, or else the PeopleAI,
 * as frontBusy. The owner is set through SetParentScript or SetParentHumanScript.
 */
using UnityEngine;

public class BoxTrigger : MonoBehaviour {
	public AI aiScript;
	PeopleAI humanScript;
	public int myMask;
	private Transform[] myChildren;
	public bool busy;
	public int parentLayer;

	public GameObject blockObject;
	// Use this for initialization
	void OnEnable () {
		myChildren = GetComponentsInChildren<Transform> ();
		// The sensor's renderers are hidden so that the volume is invisible.
		Renderer[] rends = GetComponentsInChildren<Renderer> ();
		foreach (Renderer r in rends) {
			r.enabled = false;
		}
		// The parent's layer is read on every enable, so a layer the spawner sets before Init
		// reactivates the sensor is picked up.
		parentLayer = transform.parent.gameObject.layer;
	}
	
	void OnTriggerEnter(Collider other){
		if (other.gameObject.layer == parentLayer) {
			busy = true;
			if(aiScript != null)
				aiScript.frontBusy = busy;
			else
				humanScript.frontBusy = busy;
		}
	} 
	void OnTriggerStay(Collider other){
		if (other.gameObject.layer == parentLayer) {
			busy = true;
			blockObject = other.transform.gameObject;
			if (aiScript != null)
				aiScript.frontBusy = busy;
			else
				humanScript.frontBusy = busy;
		}
	}
	/// <summary>
	/// One same-layer collider leaving clears busy even if another is still inside; OnTriggerStay
	/// sets it again on the next physics step.
	/// </summary>
	void OnTriggerExit(Collider other){
		if (other.gameObject.layer == parentLayer) {
			busy = false;
			if (aiScript != null)
				aiScript.frontBusy = busy;
			else
				humanScript.frontBusy = busy;
		}
	}

	public void SetParentScript(AI script){
		aiScript = script;
	}	
	public void SetParentHumanScript(PeopleAI script){
		humanScript = script;
	}
}
