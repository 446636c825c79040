/*
 * Runs a small state machine in pressed: at 0 a click plays the press animation and sound and
 * moves to 1, and when the animation ends Update lowers the quest panel, starts the level through
 * QuestPanel and hides the button. At state 3 a click advances the saved level and loads it after
 * an ad.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class QuestButton : MonoBehaviour {
    /// <summary>
    /// Public, so other scripts can move it along; at 1, 2 and 4 clicks do nothing.
    /// </summary>
    public int pressed;
    Animation anim;
    public GameObject lght;
    public GameObject menu;
    public GameObject nextButton;
    AudioSource snd;

        // Use this for initialization
        void Start () {
        snd = GetComponent<AudioSource>();
        pressed = 0;
        anim = GetComponent<Animation>();
        
        

    }
		
	// Update is called once per frame
	void Update () {
	    // Waits for the press animation to end before starting the level.
	    if (pressed == 1 && !anim.isPlaying)
        {
            pressed = 2;
            lght.GetComponent<Animation>().Play("LevelQuestsDown");
            lght.GetComponent<QuestPanel>().StartLevel();
            gameObject.SetActive(false);
        }
	}

    public void ActivateMenu() 
    {
        menu.SetActive(true);
        lght.SetActive(false);
        nextButton.SetActive(true);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Removes lght and this button object.
    /// </summary>
    void Destroy()
    {
        Destroy(lght.gameObject);
        Destroy(gameObject);
    }
    void OnMouseDown()
    {
        if (pressed == 0)
        {
            pressed = 1;
            anim.Play();
            snd.Play();
            
        }
        // A separate check from the first, so one click moves at most one step. Setting 4 first
        // ignores repeated clicks while loading; past level 30 it returns to scene index 0.
        if (pressed == 3)
        {
            pressed = 4;
            int lvl = PlayerPrefs.GetInt("CurrentLevel");
            int nextLevel = lvl + 1;
            PlayerPrefs.SetInt("CurrentLevel", nextLevel);
            GameObject txt = GameObject.FindGameObjectWithTag("Text");
            if (txt != null)
            {
                txt.SetActive(true);
            }
            
            AdManager.Instance.ShowVideoSkippableOrFull();
            if (nextLevel > 30)
            {
                SceneManager.LoadSceneAsync(0);
            }
            else
            {
                SceneManager.LoadSceneAsync("Level" + nextLevel);
            }
        }
    }
}
