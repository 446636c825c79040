/*
 * Shows the btn object whenever BstStart is called.
 */
using UnityEngine;

public class TitleLight : MonoBehaviour {

    public GameObject btn;
    public void BstStart()
    {
        btn.SetActive(true);
    }
}
