/*
 * Title button. The first click plays its default animation and sound. When that animation ends,
 * Update plays buttonDown and raises the title light, and 0.5 seconds later ActivateMenu shows the
 * menu and the next button and hides the light and the button itself.
 */
using UnityEngine;

public class ButtonAnimation : MonoBehaviour {

	/// <summary>
	/// The states are 0 for idle, 1 for the first animation playing, and 2 for done.
	/// </summary>
	int pressed;
	Animation anim;
	public GameObject lght;
	public GameObject menu, nextButton;

	void Start () {
		pressed = 0;
		anim = GetComponent<Animation> ();
	}
	void Update(){
		if (pressed == 1 && !anim.isPlaying) {
			anim.Play ("buttonDown");
			pressed = 2;
			lght.GetComponent<Animation> ().Play ("titleAnimUp");
			Invoke ("ActivateMenu", 0.5f);
		}
	}
	public void ActivateMenu(){
		menu.SetActive (true);
		lght.SetActive (false);
		nextButton.SetActive (true);
		gameObject.SetActive (false);
	}

	void OnMouseDown () {
		if (pressed == 0) {
			pressed = 1;
			GetComponent<AudioSource> ().Play ();
			anim.Play ();
		}
	}
}
