/*
 * Cycles all child TextMeshes through "Loading" with zero to three dots, changing every 0.3 s, so
 * one full cycle takes 1.2 s.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class LoadingText : MonoBehaviour {

    TextMesh[] meshes;
    int numDots;
    string tx;
    
	void Start () {
        numDots = 0;
        meshes = GetComponentsInChildren<TextMesh>();
        StartCoroutine("DrawText");
	}

    IEnumerator DrawText () {
        while (true) {
            // numDots runs 0 to 3 and wraps to 0 after three dots.
            switch(numDots) {
                case 0:
                tx = "Loading";
                numDots++;
                break;

                case 1:
                tx = "Loading.";
                numDots++;
                break;

                case 2:
                tx = "Loading..";
                numDots++;
                break;

                case 3:
                tx = "Loading...";
                numDots = 0;
                break;
            }
            foreach (TextMesh tm in meshes) {
                tm.text = tx;
            }
            yield return new WaitForSeconds(0.3f);
        }
    }
}
