/*
 * Pauses and resumes the game on click. Pausing slows scaled time almost to a stop and slides in
 * the light panel and the back, mute and replay buttons. Resuming restores normal time and slides
 * them out. Start passes this component to the back and replay buttons so they can reach it.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour {

    int pressed;
    Animation anim;

    public GameObject lght;
    public GameObject menu;
    public GameObject nextButton;
    public GameObject back;
    public GameObject mute;
    public GameObject replay;

    bool paused;

    void Start () {
        back.GetComponent<BackButton>().pause = this;
        replay.GetComponent<ReplayButton>().pause = this;
        paused = false;
        anim = GetComponent<Animation>();
    }

    void Update () {
    }

    private void OnMouseDown () {
        GetComponent<AudioSource>().Play();
        anim.Play("ButtonPress");
        if (!paused) {
            paused = true;
            lght.SetActive(true);
            back.SetActive(true);
            mute.SetActive(true);
            replay.SetActive(true);
            ShowAllButtons();
            // Time is slowed rather than stopped. The press animation runs 10000 times faster, and
            // 0.0001 × 10000 = 1, so it still plays at normal speed during the pause.
            Time.timeScale = 0.0001f;
            anim["ButtonPress"].speed = 10000;
        } else {
            paused = false;
            Time.timeScale = 1;
            // Normal time is back, so the press animation returns to its normal speed.
            anim["ButtonPress"].speed = 1;
            HideAllButtons();
        }
    }

    public void ShowAllButtons () {
        lght.GetComponent<Animation>().Play("PausePanelDown");
        back.GetComponent<Animation>().Play("pauseButtonToRight");
        mute.GetComponent<Animation>().Play("MuteToLeft");
        replay.GetComponent<Animation>().Play("MuteToLeft");
    }

    public void HideAllButtons () {
        lght.GetComponent<Animation>().Play("PausePanelUp");
        back.GetComponent<Animation>().Play("pauseButtonToLeft");
        mute.GetComponent<Animation>().Play("MuteToRight");
        replay.GetComponent<Animation>().Play("MuteToRight");
    }
}
