using UnityEngine;

public class StarControl {

    public static string pook = "ABRACADABRA";

	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
