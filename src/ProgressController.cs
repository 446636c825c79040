/*
 * Sets up the level-select screen: caps the frame rate at 30, keeps the screen awake, seeds
 * PlayerPrefs on first launch, scrolls the level panel to the current level and marks unlocked
 * levels and earned stars from saved quest flags. Update toggles fullscreen with the F key.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ProgressController : MonoBehaviour {
    public GameObject levelPanel;
    public GameObject starText;
    /// <summary>
    /// Window size at startup, restored when leaving fullscreen.
    /// </summary>
    int defWidth;
    int defHeight;
    bool full;
    /// <summary>
    /// Each level has three quests, so the star total shown is out of 90.
    /// </summary>
    int numOfLevels = 30;
    
	// Use this for initialization
	void Start () {
        full = false;
        Application.targetFrameRate = 30;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        defWidth = Screen.width;
        defHeight = Screen.height;
        // A missing key reads as 0, so only the first launch passes this check and seeds
        // CurrentLevel and the quest flags.
        if (PlayerPrefs.GetInt("NotTheFirstTime") != 1)
        {
            PlayerPrefs.SetInt("NotTheFirstTime", 1);
            PlayerPrefs.SetInt("CurrentLevel", 1);
            ResetAllQuests();
        }
        
        // Each level slot is 5.8 units wide, so level 4 shifts the panel to -17.4; the clamp keeps
        // levels outside 1 to 30 in range.
        float xMove = (Mathf.Clamp(PlayerPrefs.GetInt("CurrentLevel") - 1, 0, 29) * -5.80f);
        levelPanel.transform.localPosition = new Vector3(xMove, levelPanel.transform.localPosition.y, levelPanel.transform.localPosition.z);
        SetQuests();
    }

    /// <summary>
    /// Writes 0 to every level's unlock flag and its three quest flags, then unlocks level 1.
    /// </summary>
    void ResetAllQuests()
    {
        for (int l = 1; l < numOfLevels + 1; l++)
        {
            PlayerPrefs.SetInt("Level" + l.ToString() + "Unlocked", 0);
            for (int q = 1; q < 4; q++)
            {
                PlayerPrefs.SetInt("Level" + l.ToString() + "Quest" + q.ToString(), 0);
            }
        }
        PlayerPrefs.SetInt("Level1Unlocked", 1);
    }
    /// <summary>
    /// Level l uses panel child l-1. Unlocked levels hide their third child and tint their first
    /// SpriteRenderer white; each quest flag equal to 1 turns on the matching star under child 0's
    /// fourth child and adds to the total.
    /// </summary>
    void SetQuests()
    {
        int completed = 0;
        for (int l = 1; l < numOfLevels + 1; l++)
        {
            GameObject level = levelPanel.transform.GetChild(l - 1).gameObject;
            if (PlayerPrefs.GetInt("Level" + l.ToString() + "Unlocked") == 1)
            {
                level.transform.GetChild(2).gameObject.SetActive(false);
                SpriteRenderer spr = level.GetComponentInChildren<SpriteRenderer>();
                spr.color = Color.white;
            }
            GameObject stars = level.transform.GetChild(0).GetChild(3).gameObject;
            for (int r = 1; r < 4; r++)
            {
                
                if (PlayerPrefs.GetInt("Level" + l.ToString() + "Quest" + r.ToString()) == 1)
                {
                    completed++;
                    stars.transform.GetChild(r - 1).gameObject.SetActive(true);
                }
            }
        }
        TextMesh[] texts = starText.GetComponentsInChildren<TextMesh>();
        foreach (TextMesh txt in texts)
        {
            txt.text = completed.ToString() + "/90";
        }
        
    }
	// Update is called once per frame
	void Update () {
        // Switches between fullscreen at the monitor's resolution and the windowed size recorded
        // in Start.
        if (Input.GetKeyDown(KeyCode.F))
        {
            if (!full)
            {
                Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
                full = true;
            }
            else
            {
                Screen.SetResolution(defWidth, defHeight, false);
                full = false;
            }
            Debug.Log(full);
        }
	}
}
