/*
 * Toggles all game audio on click by setting the global listener volume to 0 or 1, and swaps which
 * of the first two children is shown.
 */
using UnityEngine;

public class MuteButton : MonoBehaviour {
    Animation anim;
    bool muted;

    GameObject iconOn;
    GameObject iconOff;

    void Start () {
        muted = false;
        anim = GetComponent<Animation>();
        // At this speed the slide and press animations finish almost at once.
        anim["MuteToLeft"].speed = 10000;
        anim["ButtonPress"].speed = 10000;
        iconOn = transform.GetChild(0).gameObject;
        iconOff = transform.GetChild(1).gameObject;
    }

    private void OnMouseDown () {
        GetComponent<AudioSource>().Play();
        anim.Play("ButtonPress");
        if (!muted) {
            muted = true;
            AudioListener.volume = 0;
            iconOn.SetActive(false);
            iconOff.SetActive(true);
        } else {
            muted = false;
            AudioListener.volume = 1;
            iconOn.SetActive(true);
            iconOff.SetActive(false);
        }
    }
}
