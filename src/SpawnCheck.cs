using UnityEngine;

public class SpawnCheck : MonoBehaviour {
    public bool collide;
    public int myLayer;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnTriggerEnter()
    {
        collide = true;
    }

    void OnTriggerExit()
    {
        collide = false;
    }
}
