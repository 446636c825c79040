/*
 * Holds a speed value and caches the Rigidbody; its physics step does nothing.
 */
using UnityEngine;

public class CarControll : MonoBehaviour {

	public float speed;
	private Rigidbody rb;
	void Start () {
		rb = GetComponent<Rigidbody> ();
	}

	void FixedUpdate () {

		
		

	}
}
