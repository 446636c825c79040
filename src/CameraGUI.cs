/*
 * Debug camera overlay. It counts Node- and Player-tagged objects on Awake, and on a left-click
 * release it spawns the AI prefab wherever a ray hits Ground. It also draws IMGUI buttons for
 * loading nextScene and, when stats is set, for showing those counts.
 */
using UnityEngine;

public class CameraGUI : MonoBehaviour {
	public int x;
	public int y;
	public string nextScene = "";
	public bool stats = false;
	public GameObject AI;

	public void Awake () {
		GameObject[] nodes = GameObject.FindGameObjectsWithTag("Node");
		foreach (GameObject o in nodes) {
			x++;
		}
		GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
		foreach (GameObject o in players) {
			y++;
		}
	}

	public void Update () {
		if (Input.GetButtonUp("Fire1")) {
			Ray ray = GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit)) {
				if (hit.transform.tag == "Ground") {
					Instantiate(AI, hit.point, hit.transform.rotation);
					// y counts spawned AI together with the Player objects found at start.
					y++;
				}
			}
		}
	}

	void OnGUI () {

		// Integer division by 2 seven times gives Screen.width / 128; for example, 1920 gives 15.
		if (GUI.Button(new Rect(Screen.width / 2 / 2 / 2 / 2 / 2 / 2 / 2, 5, 125, 20), "Next Scene")) {
			Application.LoadLevel(nextScene);
		}
		if (stats) {
			// These buttons serve as labels; clicking them does nothing.
			if (GUI.Button(new Rect(Screen.width / 2 / 2 / 2  / 2 / 2 / 2 / 2, 35, 200, 20), "# if nodes = " + x + "")) {
			}
		}
		if (stats) {
			if (GUI.Button(new Rect(Screen.width / 2 / 2 / 2  / 2 / 2 / 2 / 2, 65, 200, 20), "# if AI = " + y + "")) {
			}
		}
		if (stats) {
			if (GUI.Button(new Rect(Screen.width / 2 / 2 / 2  / 2 / 2 / 2 / 2, 95, 200, 20), "Left click to spawn more AI")) {
			}
		}
	}
}
