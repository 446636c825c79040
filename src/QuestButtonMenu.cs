/*
 * Back-to-menu button: a first click plays its animation and sound, and once the animation ends
 * Update lowers the quest panel, re-enables the Text-tagged object, reports a level quit, shows an
 * ad and loads the Menu scene. pressed moves from 0 to 1 to 2, and later clicks only log.
 */
using UnityEngine;
using CyneVik.Utils;
using UnityEngine.SceneManagement;

public class QuestButtonMenu : MonoBehaviour {
    int pressed;
    Animation anim;
    public GameObject lght;
    public GameObject menu;
    public GameObject nextButton;

    // Use this for initialization
    void Start () {
        pressed = 0;
        anim = GetComponent<Animation>();
    }
		
	// Update is called once per frame
	void Update () {
        // Loading starts only after the press animation finishes.
        if (pressed == 1 && !anim.isPlaying)
        {
            pressed = 2;
            lght.GetComponent<Animation>().Play("LevelQuestsDown");
            GameObject txt = GameObject.FindGameObjectWithTag("Text");
            if (txt != null)
            {
                txt.SetActive(true);
            }
            GotoMenu();
        }
	}

    void GotoMenu()
    {
        GameAnalytics.OnLevelQuit(null);
        AdManager.Instance.ShowVideoSkippableOrFull();
        SceneManager.LoadSceneAsync("Menu");
    }
    void OnMouseDown()
    {
        if (pressed == 0)
        {
            pressed = 1;
            anim.Play();
            GetComponent<AudioSource>().Play();
        }
        if (pressed == 2)
        {
            Debug.Log("Loading menu!");
        }
    }
}
