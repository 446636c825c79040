using UnityEngine;

public class AudioManager : MonoBehaviour {
	public AudioSource efxSource;                   //Drag a reference to the audio source which will play the sound effects.
	public AudioSource musicSource;   
	public AudioClip[] music;
	void Start (){
		int random = Random.Range (0, music.Length);
		musicSource.clip = music [random];
		musicSource.loop = true;
		musicSource.Play ();
	}

	//Play a single clip through the sound effects source.
	public void PlaySingle(AudioClip clip){
		efxSource.clip = clip;
		efxSource.Play ();
	}


	//RandomizeSfx chooses randomly between various audio clips.
	public void RandmoizeSfx (params AudioClip[] clips)
	{
		//Generate a random number between 0 and the length of our array of clips passed in.
		int randomIndex = Random.Range(0, clips.Length);


		//Choose a random piece of audio from the array of clips and set it to the sound effects source.
		efxSource.clip = clips[randomIndex];

		//Play the randomly chosen clip.
		efxSource.Play();
	}
}
