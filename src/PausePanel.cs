using UnityEngine;

public class PausePanel : MonoBehaviour {
    float lastRealtimeSinceStartup;

    Animation anim;
	// Use this for initialization
	void Start () {
        anim = GetComponent<Animation>();
        // Runs at 10000x so the panel drops fully while time is paused.
        anim["PausePanelDown"].speed = 10000;
	}
	
	// Update is called once per frame
	void Update () {
        lastRealtimeSinceStartup -= Time.realtimeSinceStartup;
        lastRealtimeSinceStartup = Time.realtimeSinceStartup;
	}
}
