/*
 * Back button: it plays a near-instant press animation, restores normal time, shows an ad, loads
 * the Menu scene asynchronously and hides the pause buttons.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BackButton : MonoBehaviour {
	Animation anim;
	public PauseButton pause;
	void Start () {
		anim = GetComponent<Animation> ();
		// A speed of 10000 makes these clips finish almost immediately.
		anim ["ButtonPress"].speed = 10000;
		anim ["pauseButtonToRight"].speed = 10000;
	}

	void OnMouseDown () {
		GetComponent<AudioSource> ().Play ();
		anim.Play ("ButtonPress");
		// Sets timeScale back to 1 so that the loaded scene runs at normal speed.
		Time.timeScale = 1;
		GotoMenu ();
		pause.HideAllButtons ();
	}

	void GotoMenu(){
		GameObject g = GameObject.FindGameObjectWithTag ("Text");
		if (g != null)
			g.SetActive (true);
		AdManager.Instance.ShowVideoSkippableOrFull ();
		SceneManager.LoadSceneAsync ("Menu");
	}
}
