/*
 * Restart button: a click plays a sound and a press animation, hides the pause buttons, restores
 * normal time, reports a restart, shows an ad and reloads the active scene by name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ReplayButton : MonoBehaviour {

    Animation anim;
	// Use this for initialization
	void Start () {
        anim = GetComponent<Animation>();
        // A speed of 10000 makes these clips finish almost at once.
        anim["MuteToLeft"].speed = 10000;
        anim["ButtonPress"].speed = 10000;
    }
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnMouseDown()
    {
        GetComponent<AudioSource>().Play();
        anim.Play("ButtonPress");
        Scene scene = SceneManager.GetActiveScene();
        if (pause != null)
        {
            pause.HideAllButtons();
        }

        // Time.timeScale is global and survives scene loads, so it is set back to 1 before
        // reloading.
        Time.timeScale = 1f;
        GameObject txt = GameObject.FindGameObjectWithTag("Text");
        if (txt != null)
        {
            txt.SetActive(true);
        }
        CyneVik.Utils.GameAnalytics.OnLevelRestart(null);
        AdManager.Instance.ShowVideoSkippableOrFull();
        SceneManager.LoadSceneAsync(scene.name);
    }

    /// <summary>
    /// Optional; the pause buttons are hidden only when this is assigned.
    /// </summary>
    public PauseButton pause;
}
