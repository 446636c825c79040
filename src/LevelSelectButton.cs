/*
 * A menu press, limited to one at a time, raycasts from the menu camera to find the level object
 * in front of it. After the press animation ends, the level loads if it is unlocked. The chosen
 * level is stored as CurrentLevel, which Controller reads when saving quest results.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class LevelSelectButton : MonoBehaviour {
    int pressed;
    Animation anim;

    public GameObject lght;
    public GameObject menu;

    GameObject cam;

    RaycastHit hit;

    private void Start () {
        pressed = 0;
        cam = GameObject.FindGameObjectWithTag("MenuCamera");
        anim = GetComponent<Animation>();
    }

    private void Update () {
        Debug.DrawRay(cam.transform.position, cam.transform.forward * 10, Color.green);
        // Waits for the press animation to finish. The hit kept from the press decides the level;
        // a miss just clears the press.
        if (pressed == 1 && !anim.isPlaying) {
            pressed = 0;
            if (hit.transform == null) {
                return;
            }
            int level = hit.transform.gameObject.GetComponent<LevelNumber>().levelNumber;
            // Level 4 needs the key Level4Unlocked set to 1, loads scene "Level4" two seconds
            // later and stores CurrentLevel 4.
            if(PlayerPrefs.GetInt("Level" + level + "Unlocked") == 1) {
                GameObject menuCamera = GameObject.FindGameObjectWithTag("MenuCamera");
                menuCamera.transform.GetChild(4).gameObject.SetActive(true);
                lght.GetComponent<Animation>().Play("SelectLevelUp");
                PlayerPrefs.SetInt("CurrentLevel", level);
                StartCoroutine("GoToScene", "Level" + level);
            }
        }
    }

    public void ActivateMenu () {
        menu.SetActive(true);
        lght.SetActive(false);
        gameObject.SetActive(false);
    }

    IEnumerator GoToScene (string lvlName) {
        yield return new WaitForSeconds(2);
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(lvlName);
    }

    void OnMouseDown () {
        if (pressed == 0) {
            pressed = 1;
            GetComponent<AudioSource>().Play();
            anim.Play();
            // Only layer 4 is hit (1 << 4 = 16), up to 20 units straight ahead of the menu camera.
            int layerMask = (1 << 4);
            Physics.Raycast(cam.transform.position, cam.transform.forward, out hit, 20, layerMask);
            if (hit.transform != null && hit.transform.gameObject != null) {
                hit.transform.gameObject.GetComponentInChildren<Animation>().Play();
            }
        }
    }
}
