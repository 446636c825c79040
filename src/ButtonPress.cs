/*
 * Click-driven dip: a click moves the object down by value each frame until it is lowLimit below
 * its start, then back up; at the start position it becomes clickable again.
 */
using UnityEngine;

public class ButtonPress : MonoBehaviour {

	// Use this for initialization
	public float value;
	public float lowLimit;
	private bool active;
	private float initY;
	private float finY;
	void Start () {
		active = true;
		initY = transform.position.y;
		finY = initY - lowLimit;
	}
	
	// Update is called once per frame
	void Update () {
		if (!active) {
			Vector3 posit = transform.position;
			posit.y -= value;
			transform.position = posit;
			if (posit.y <= finY) {
				// For example, with initY 1, lowLimit 0.2 and value 0.05, the object moves down
				// for 4 frames to 0.8, the sign flips, and rising back to 1.0 restores the
				// positive value.
				value *= -1;
			} else if (posit.y >= initY) {
				active = true;
				value *= -1;
			}
		}
	}

	void OnMouseDown () {
		if (active) {
			active = false;
		} 
	}
}
