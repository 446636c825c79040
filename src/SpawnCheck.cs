using UnityEngine;

public class SpawnCheck : MonoBehaviour {
    public bool collide;
    public int myLayer;
    int inside;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnTriggerEnter()
    {
        inside++;
        collide = true;
    }

    void OnTriggerExit()
    {
        collide = --inside > 0;
    }
}
