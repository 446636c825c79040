/*
 * On click, lowers the parent quest panel, the reverse of the rise in GameOver, and plays slide
 * animations on child 1 of Back2 and Replay2.
 */
using UnityEngine;

public class HidePanel : MonoBehaviour {
    // Use this for initialization
    void Start () {
        
	}

    private void OnMouseDown () {
        transform.parent.gameObject.GetComponent<Animation>().Play("LevelQuestsDown");
        GameObject.FindGameObjectWithTag("Back2").transform.GetChild(1).gameObject.GetComponent<Animation>().Play("pauseButtonToRight");
        GameObject.FindGameObjectWithTag("Replay2").transform.GetChild(1).gameObject.GetComponent<Animation>().Play("MuteToLeft");
    }
}
