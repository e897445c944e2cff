/*
 * Credits screen that starts or stops the main camera's music from the saved preferences. When
 * player one presses Back, it plays this object's own sound and loads the title scene one second
 * later. LoadAudioSettings runs first because Start and the coroutine both read the flags and
 * volumes it fills.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class HandleCreditsScreenUI : MonoBehaviour
{
	private bool levelIsLoading;
	private bool musicIsOn;
	private int musicVolume;
	private bool sfxIsOn;
	private int sfxVolume;

	public virtual void Start ()
	{
		LoadAudioSettings();
		var mainCamera = GameObject.Find("Main Camera");
		if (mainCamera != null)
		{
			if (musicIsOn)
			{
				// Stored volumes run 1 to 5, so multiplying by 0.2 gives 0.2 to 1.0; the fallback
				// of 1 gives 0.2.
				mainCamera.audio.volume = (musicVolume*0.2f);
				mainCamera.audio.Play();
			}
			else
			{
				mainCamera.audio.Stop();
			}
		}
	}

	public virtual void Update ()
	{
		//
		// HandleCreditsScreenUI
		//
		if (!levelIsLoading)
		{
			if (cInput.GetButton("P1_Back"))
			{
				// GetButton stays true while held, so this flag stops a new coroutine from
				// starting on every frame.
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
		// HandleCreditsScreenUI
		//

		var musicOn = PlayerPrefs.GetInt("music_on");
		// The preference stores 0 for on, and a missing key reads as 0, so unset means on.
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
		if (sfxVolume == 0)
		{
			sfxVolume = 5;
		}
	}
}
