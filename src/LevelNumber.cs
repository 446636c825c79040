using UnityEngine;

public class LevelNumber : MonoBehaviour {

    public int levelNumber;
    public bool unlocked;
    Sprite pic;
    
    private void Start () {
        // The label TextMeshes sit under the grandchild at index 0,0. Each one shows "Lvl.N".
        TextMesh[] tmp = transform.GetChild(0).GetChild(0).gameObject.GetComponentsInChildren<TextMesh>();
        foreach (TextMesh tm in tmp) {
            tm.text = "Lvl." + levelNumber;
        }
    }
}
