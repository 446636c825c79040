/*
 * Runs one level's quests. It gives up to three side-panel slots to the active quests, tracks a
 * car score, a human score and a countdown, and ends the level when all three slots are completed
 * or GameOver is called. Update does a one-time setup on the first frame that action is true, then
 * ticks the timer each frame. AddScore and AddScoreHuman feed UpdateScore, which writes progress
 * text and sets completed1-3 by the slot id each quest received. GameOver reports the result and
 * starts GiveStars, which shows a star for each completed slot and saves progress in PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using CyneVik.Utils;

using UnityEngine;

using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

public class Controller : MonoBehaviour {

    //Game start
    public bool action;
    private bool myAction;
    /// <summary>
    /// Set on the first GameOver call. After that, scoring, the timer and GameOver itself do no
    /// more work.
    /// </summary>
    public bool gameOver;

    //Texts that are on side panels
    public GameObject panel1;
    public GameObject panel2;
    public GameObject panel3;
    public TextMesh[] text1;
    public TextMesh[] text2;
    public TextMesh[] text3;

    public UnityEngine.UI.Text place1;
    public UnityEngine.UI.Text place2;
    public UnityEngine.UI.Text place3;

    /// <summary>
    /// Mark panel slots 1 to 3 as taken during setup. Each quest takes the first free slot, in a
    /// fixed order.
    /// </summary>
    bool busy1;
    bool busy2;
    bool busy3;

    //Score quests
    public TextMesh[] scoreText;
    public TextMesh[] humanText;
    public UnityEngine.UI.Text gameoverText;

    //Time quest
    public TextMesh[] timeText;

    //Score
    public int score;
    public int scoreHuman;

    //Prefabs on level
    public GameObject smoke;

    //Quest instances
    public TimeQuest timeQuest;
    public TotalCarQuest totalCarQuest;
    public TotalHumanQuest totalHumanQuest;
    public CarQuest[] carQuests;
    public HumanQuest[] humanQuests;

    //Tag lists
    [HideInInspector]
    public string[] carTagList;
    [HideInInspector]
    public string[] humanTagList;
    [HideInInspector]
    public string[] allTagList;

    public QuestPanel questPanel;

    GameObject[] darkPanel;

    /// <summary>
    /// Completion flags for panel slots 1 to 3. The level ends once all three are true, and
    /// GiveStars shows one star for each true flag.
    /// </summary>
    public bool completed1;
    public bool completed2;
    public bool completed3;

    public GameObject btnReplay;

    /// <summary>
    /// Found by tag and hidden in Start, then shown only at the end of GiveStars.
    /// </summary>
    GameObject btnClose;

    /// <summary>
    /// Rechecks both total quests against the current scores. A quest that is inactive or already
    /// finished is skipped, so "OK!" is written once. With num 10, a score of 7 shows "7/10" on
    /// every mesh of the quest's slot. Reaching 10 shows "OK!" and sets the completed flag of the
    /// slot id that Update assigned.
    /// </summary>
    public void UpdateScore () {
        if (totalCarQuest.active && !totalCarQuest.finished) {
            if(score >= totalCarQuest.num) {
                totalCarQuest.finished = true;
                foreach (TextMesh tm in scoreText) {
                    tm.text = "OK!";
                } 
                // The car total can only get slot 1 or 2, because only the time quest is placed
                // before it. Any id other than 1 therefore means slot 2.
                if(totalCarQuest.id == 1) {
                    completed1 = true;
                } else {
                    completed2 = true;
                }
            } else {
                foreach (TextMesh tm in scoreText) {
                    tm.text = score + "/" + totalCarQuest.num;
                }
            }
        }
        if (totalHumanQuest.active && !totalHumanQuest.finished) {
            if (scoreHuman >= totalHumanQuest.num) {
                totalHumanQuest.finished = true;
                foreach (TextMesh tm in humanText) {
                    tm.text = "OK!";
                } 
                if(totalHumanQuest.id == 1) {
                    completed1 = true;
                } else if (totalHumanQuest.id == 2) {
                    completed2 = true;
                } else {
                    completed3 = true;
                }
            } else {
                foreach (TextMesh tm in humanText) {
                    tm.text = scoreHuman + "/" + totalHumanQuest.num;
                }
            }
        }
    }

    /// <summary>
    /// Resets the per-level flags and scores. An object tagged Close has to exist at scene start,
    /// because it is looked up and hidden here.
    /// </summary>
    private void Start () {
        btnClose = GameObject.FindGameObjectWithTag("Close");
        btnClose.SetActive(false);
        gameOver = false;
        action = false;
        myAction = false;
        busy1 = false;
        busy2 = false;
        busy3 = false;
        completed1 = false;
        completed2 = false;
        completed3 = false;
        btnReplay = GameObject.FindGameObjectWithTag("Replay");

        carTagList = new string[] {"Ambulance","Bus","FireTruck","Jeep","Limo","OldCar","Police","Sedan","Tank","Truck","CampingCar","Mixer","Tow","Swat","Taxi"};
        humanTagList = new string[] { "Biker", "Cheerleader", "Emo", "Farmer", "Grandpa", "Grandma", "Hippie", "Nerd", "Racer", "Runner", "Tourist" };
        allTagList = new string[] {"Ambulance","Bus","FireTruck","Jeep","Limo","OldCar","Police","Sedan","Tank","Truck","CampingCar","Mixer","Tow","Swat","Taxi", "Biker", "Cheerleader", "Emo", "Farmer", "Grandpa", "Grandma", "Hippie", "Nerd", "Racer", "Runner", "Tourist"};

        timeQuest.finished = false;
        totalCarQuest.finished = false;
        totalHumanQuest.finished = false;

        score = 0;
        scoreHuman = 0;

        GameAnalytics.OnLevelStart(SceneManager.GetActiveScene().buildIndex);
    }

    private void Update () {
        // On every frame that Space is held, a screenshot is written to one fixed file path,
        // replacing the previous one.
        if (Input.GetKey(KeyCode.Space)) {
            Application.CaptureScreenshot("D:/Screenshots/yemp.png");
        }

        // One-time setup on the first frame that action is set. Placement order decides the slot:
        // time quest, car total, human total, then each CarQuest and each HumanQuest takes the
        // first free slot. For example, with a time quest and one CarQuest, the timer uses panel 1
        // and the CarQuest uses panel 2.
        if (action && !myAction) {
            myAction = true;

            text1 = panel1.GetComponentsInChildren<TextMesh>();
            text2 = panel2.GetComponentsInChildren<TextMesh>();
            text3 = panel3.GetComponentsInChildren<TextMesh>();

            // The time quest always uses slot 1 and gets no id, which is why its completion sets
            // completed1 below.
            if (timeQuest.active) {
                timeText = text1;
                busy1 = true;
            }
            if (totalCarQuest.active) {
                if (!busy1) {
                    scoreText = text1;
                    busy1 = true;
                    totalCarQuest.id = 1;
                } else {
                    scoreText = text2;
                    busy2 = true;
                    totalCarQuest.id = 2;
                }
            }
            if (totalHumanQuest.active) {
                if (!busy1) {
                    humanText = text1;
                    busy1 = true;
                    totalHumanQuest.id = 1;
                } else if (!busy2) {
                    humanText = text2;
                    busy2 = true;
                    totalHumanQuest.id = 2;
                } else {
                    humanText = text3;
                    busy3 = true;
                    totalHumanQuest.id = 3;
                }
            }
            // Each per-type quest is reset to unfinished and shown as num/goalNum, for example
            // "0/5", before any score arrives.
            foreach(CarQuest carQuest in carQuests) {
                carQuest.finished = false;
                if (!busy1) {
                    carQuest.myText = text1;
                    busy1 = true;
                    carQuest.id = 1;
                } else if (!busy2) {
                    carQuest.myText = text2;
                    busy2 = true;
                    carQuest.id = 2;
                } else if (!busy3) {
                    carQuest.myText = text3;
                    busy3 = true;
                    carQuest.id = 3;
                }
                foreach (TextMesh tm in carQuest.myText) {
                    tm.text = carQuest.num + "/" + carQuest.goalNum;
                }
            }

            foreach (HumanQuest humanQuest in humanQuests) {
                humanQuest.finished = false;
                if (!busy1) {
                    humanQuest.myText = text1;
                    busy1 = true;
                    humanQuest.id = 1;
                } else if (!busy2) {
                    humanQuest.myText = text2;
                    busy2 = true;
                    humanQuest.id = 2;
                } else if (!busy3) {
                    humanQuest.myText = text3;
                    busy3 = true;
                    humanQuest.id = 3;
                }
                foreach (TextMesh tm in humanQuest.myText) {
                    tm.text = humanQuest.num + "/" + humanQuest.goalNum;
                }
            }

            UpdateScore();
        }

        // Runs every frame after setup until the game ends. When all three slots are completed,
        // the level ends.
        if (myAction && !gameOver) {
            if (completed1 && completed2 && completed3) {
                GameOver();
            }
            if (timeQuest.active && !timeQuest.finished) {
                timeQuest.seconds -= Time.deltaTime;

                // Whole minutes and the remaining seconds, both of the time rounded to whole
                // seconds. For example, 75.4 s left gives 1 and 15, shown as "01:15", and 59.6 s
                // gives 1 and 0, shown as "01:00".
                float minutes = Mathf.Floor(Mathf.Round(timeQuest.seconds)/60);
                float seconds = Mathf.Round(timeQuest.seconds) % 60;
                // A leading zero is added to values up to 9, so 5 minutes 7 seconds shows as
                // "05:07", while 12:30 needs no padding.
                string minutesPad = "0";
                string secondsPad = "0";
                if(minutes > 9) {
                    minutesPad = "";
                }
                if(seconds > 9) {
                    secondsPad = "";
                }
                string text = minutesPad + minutes.ToString() + ":" + secondsPad + seconds.ToString();

                // A countdown that reaches zero counts as passed, not failed: slot 1 is marked
                // completed and shows "OK!".
                if (timeQuest.seconds <= 0) {
                    timeQuest.finished = true;
                    text = "OK!";
                    completed1 = true;
                }

                foreach (TextMesh tm in timeText) {
                    tm.text = text;
                }
            }
        }
    }

    public void AddScore(int newScoreValue) {
        if (!gameOver) {
            score += newScoreValue;
            UpdateScore();
        }
    }

    public void AddScoreHuman(int newScoreValue) {
        if (!gameOver) {
            scoreHuman += newScoreValue;
            UpdateScore();
        }
    }

    /// <summary>
    /// The body runs only on the first call. Any completed slot reports a level finish; none
    /// reports a failure. It then hides the pause button and top panels, raises the quest panel and
    /// starts GiveStars. gameOver is set afterwards in either case.
    /// </summary>
    public void GameOver() {
        if (!gameOver) {
            if (completed1 || completed2 || completed3) {
                Click4OfferEventTracker.SendEvent("level" + SceneManager.GetActiveScene().buildIndex);
                GameAnalytics.OnLevelFinish(null);
            } else {
                GameAnalytics.OnLevelFail(null);
            }
            GameObject pauseButton = GameObject.FindGameObjectWithTag("Pause");
            pauseButton.GetComponent<Animation>().Play("pauseButtonToLeft");
            darkPanel = GameObject.FindGameObjectsWithTag("TopPanel");
            foreach(GameObject dark in darkPanel) {
                Destroy(dark);
            }
            questPanel.GetComponent<Animation>().Play("LevelQuestsUp");
            StartCoroutine("GiveStars");
        }
        gameOver = true;
    }

    /// <summary>
    /// Starts 3 seconds after game over. If any quest of this level was saved as done earlier, the
    /// replay button appears at once. Stars for completed slots 1 to 3 (quest panel children 6, 7
    /// and 8) then appear 0.2 s apart. The level comes from CurrentLevel, which LevelSelectButton
    /// sets.
    /// </summary>
    IEnumerator GiveStars() {
        yield return new WaitForSeconds(3);
        GameObject.FindGameObjectWithTag("Replay2").transform.GetChild(1).gameObject.GetComponent<Animation>().Play("MuteToLeft");
        int lvl = PlayerPrefs.GetInt("CurrentLevel");
        for (int i = 1; i < 4; i++) {
            if (PlayerPrefs.GetInt("Level" + lvl + "Quest" + i) == 1) {
                btnReplay.SetActive(true);
                btnReplay.transform.SetParent(Camera.main.transform);
                btnReplay.GetComponent<QuestButton>().pressed = 3;
            } 
        }
        if (completed1) {
            questPanel.transform.GetChild(6).gameObject.SetActive(true);
            // Only the first completion saves progress. For CurrentLevel 3 this sets Level3Quest1
            // and Level4Unlocked to 1. A repeat completion only shows the star.
            if (PlayerPrefs.GetInt("Level" + lvl + "Quest1") == 0) {
                PlayerPrefs.SetInt("Level" + lvl + "Quest1", 1);
                btnReplay.SetActive(true);
                btnReplay.transform.SetParent(Camera.main.transform);
                btnReplay.GetComponent<QuestButton>().pressed = 3;
                PlayerPrefs.SetInt("Level" + (lvl + 1).ToString() + "Unlocked", 1);
            }
        }
        yield return new WaitForSeconds(0.2f);
        if (completed2) {
            questPanel.transform.GetChild(7).gameObject.SetActive(true);
            if (PlayerPrefs.GetInt("Level" + lvl + "Quest2") == 0) {
                PlayerPrefs.SetInt("Level" + lvl + "Quest2", 1);
                btnReplay.SetActive(true);
                btnReplay.transform.SetParent(Camera.main.transform);
                btnReplay.GetComponent<QuestButton>().pressed = 3;
                PlayerPrefs.SetInt("Level" + (lvl + 1).ToString() + "Unlocked", 1);
            }
        }
        yield return new WaitForSeconds(0.2f);
        if (completed3) {
            questPanel.transform.GetChild(8).gameObject.SetActive(true);
            if (PlayerPrefs.GetInt("Level" + lvl + "Quest3") == 0) {
                PlayerPrefs.SetInt("Level" + lvl + "Quest3", 1);
                btnReplay.SetActive(true);
                btnReplay.transform.SetParent(Camera.main.transform);
                btnReplay.GetComponent<QuestButton>().pressed = 3;
                PlayerPrefs.SetInt("Level" + (lvl + 1).ToString() + "Unlocked", 1);
            }
        }
        btnClose.SetActive(true);
    }
}
