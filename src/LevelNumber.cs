/*
 * Writes "Lvl." and the level number (for example "Lvl.4") on every TextMesh under the first
 * child's first child.
 */
using UnityEngine;

public class LevelNumber : MonoBehaviour {

    public int levelNumber;
    public bool unlocked;
    Sprite pic;
    
    private void Start () {
        TextMesh[] labels = transform.GetChild(0).GetChild(0).gameObject.GetComponentsInChildren<TextMesh>();
        foreach (TextMesh tm in labels) {
            tm.text = "Lvl." + levelNumber;
        }
    }
}
