/*
 * End-of-game screen that loads the audio preferences at Start. Once player one presses Back, it
 * plays this object's sound at the saved effects volume and loads the title scene after a
 * one-second wait. levelIsLoading makes that sequence run only once.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class HandleEndGameScreenUI : MonoBehaviour
{
	private bool levelIsLoading;
	private bool musicIsOn;
	private int musicVolume;
	private bool sfxIsOn;
	private int sfxVolume;

	public virtual void Start ()
	{
		LoadAudioSettings();
	}

	public virtual void Update ()
	{
		//
		// HandleEndGameScreenUI
		//
		if (!levelIsLoading)
		{
			if (cInput.GetButton("P1_Back"))
			{
				levelIsLoading = true;
				StartCoroutine(ProceedWithLevelLoad());
			}
		}
	}

	public virtual IEnumerator ProceedWithLevelLoad ()
	{
		if (sfxIsOn)
		{
			gameObject.audio.volume = (sfxVolume*0.2f);
			gameObject.audio.Play();
		}
		yield return new WaitForSeconds(1);
		Application.LoadLevel("GameTitleScreen");
	}

	public virtual void LoadAudioSettings ()
	{
		//
		// HandleEndGameScreenUI
		//

		var musicOn = PlayerPrefs.GetInt("music_on");
		if (musicOn == 0)
		{
			musicIsOn = true;
		}
		else
		{
			musicIsOn = false;
		}

		musicVolume = PlayerPrefs.GetInt("music_volume");
		if (musicVolume == 0)
		{
			musicVolume = 1;
		}

		var sfxOn = PlayerPrefs.GetInt("sfx_on");
		if (sfxOn == 0)
		{
			sfxIsOn = true;
		}
		else
		{
			sfxIsOn = false;
		}

		sfxVolume = PlayerPrefs.GetInt("sfx_volume");
		// An unset effects volume reads as 0 and becomes 5, which is full volume at the 0.2 scale.
		if (sfxVolume == 0)
		{
			sfxVolume = 5;
		}
	}
}
