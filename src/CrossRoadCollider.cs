/*
 * Keeps in occupiedNum the number of colliders tagged Car inside this trigger, adding one on enter
 * and removing one on exit.
 */
using UnityEngine;

public class CrossRoadCollider : MonoBehaviour {

    public int occupiedNum;

	private void OnTriggerEnter (Collider other) {
        if (other.gameObject.tag == "Car") {
            occupiedNum++;
        }
    }

    private void OnTriggerExit (Collider other) {
        if (other.gameObject.tag == "Car") {
            occupiedNum--;
        }
    }
}
