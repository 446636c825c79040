/*
 * Turns the object toward where the main camera stood when it was enabled, at the object's own
 * height so it stays upright, plus 90 degrees.
 */
using UnityEngine;

public class FaceCamera : MonoBehaviour {

    private Vector3 point;

    private void OnEnable () {
        if (Camera.main != null) {
            point = Camera.main.transform.position;
            point.y = transform.position.y;
        }
    }

    private void Update () {
        transform.LookAt(point);
        transform.Rotate(new Vector3(0, 90, 0));
    }
}
