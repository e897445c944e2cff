/*
 * Settings screen where player one steps through five entries: graphics, music on/off, music
 * volume, effects on/off and effects volume. The vertical axis moves the highlight, and the rotate
 * axis changes the highlighted volume between 1 and 5, playing a preview sound. Start, Fire or
 * TurretFire toggles an entry or opens the window of the GraphicsSettingsScript on this object,
 * and all input here is ignored while that window is shown. Back writes all four settings to the
 * preferences and returns to the title after the one-second sound delay.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class HandleSettingsScreenUI : MonoBehaviour
{
	public bool           musicIsOn;
	public int            musicVolume;
	public bool           sfxIsOn;
	public int            sfxVolume;
	/// <summary>
	/// Indexed by volume: entries 1 to 5 show the level, and entry 0 is the bar used when a channel
	/// is off, so at least six entries are needed.
	/// </summary>
	public Texture[]      listOfBars;
	/// <summary>
	/// Used by UpdateSettingsMenuState in this order: 0 off, 1 off highlighted, 2 on, 3 on
	/// highlighted; listOfSfxButtons follows the same order.
	/// </summary>
	public Texture[]      listOfMusicButtons;
	public Texture[]      listOfSfxButtons;
	/// <summary>
	/// Entry 0 is plain and entry 1 is highlighted.
	/// </summary>
	public Texture[]      listOfGfxButtons;
	public AudioClip      musicRiff;
	public AudioClip      sfxRiff;
	public int            menuIndex;
	public int            nosMenuEntries;
	/// <summary>
	/// Shared by navigation and volume changes, so both wait on the same half-second interval.
	/// </summary>
	private float         menuNavLast;
	private float         menuNavInterval;
	private float         controllerDeadZone;
	private bool          levelIsLoading;
	private GraphicsSettingsScript
		                  handleGfxComponent;

	public HandleSettingsScreenUI ()
	{
		nosMenuEntries = 5;
		menuNavInterval = 0.5f;
		controllerDeadZone = 0.5f;
	}

	public virtual void Start ()
	{
		LoadSettings();
		UpdateSettingsMenuState();
		handleGfxComponent = (GraphicsSettingsScript)gameObject.GetComponent(typeof(GraphicsSettingsScript));
		menuNavLast = Time.time;
	}

	public virtual void Update ()
	{
		float
			time;
		float
			vol;
		Color
			col;

		time = Time.time;
		vol = default(float);
		if (!levelIsLoading)
		{
			if (!handleGfxComponent._showWindow)
			{
				// The cursor is shown only while the graphics window is open and is hidden again
				// once it closes.
				if (Screen.showCursor)
				{
					Screen.showCursor = false;
				}
				float verticalMove = cInput.GetAxis("P1_Move");
				if (!(verticalMove <= controllerDeadZone))
				{
					if (!(time <= menuNavLast + menuNavInterval))
					{
						menuIndex--;
						// The index wraps from 0 to 4 going up; going down, it wraps from 4 to 0.
						if (menuIndex < 0)
						{
							menuIndex = nosMenuEntries - 1;
						}
						menuNavLast = time;
						UpdateSettingsMenuState();
					}
				}
				else if (!(verticalMove >= -controllerDeadZone) && !(time <= menuNavLast + menuNavInterval))
				{
					menuIndex++;
					if (menuIndex >= nosMenuEntries)
					{
						menuIndex = 0;
					}
					menuNavLast = time;
					UpdateSettingsMenuState();
				}
				float controlValue2 = cInput.GetAxis("P1_Rotate");
				// A negative rotate value lowers the highlighted volume and a positive one raises
				// it; on other entries it only resets the timer and redraws. If a navigation step
				// already set menuNavLast in this frame, the volume step is skipped.
				if (!(controlValue2 >= -controllerDeadZone))
				{
					if (!(time <= menuNavLast + menuNavInterval))
					{
						if (menuIndex == 2)
						{
							// Clamped at 1, so the volume never reaches 0, which would pick the
							// off bar and read as unset on the next load.
							if (musicVolume > 1)
							{
								musicVolume--;
							}
							if (musicIsOn)
							{
								// The preview is played at volume/5, so a volume of 3 gives 0.6,
								// matching the 0.2 scale used for playback; it plays only while
								// the channel is on.
								vol = (float)musicVolume/5.0f;
								gameObject.audio.PlayOneShot(musicRiff, vol);
							}
						}
						else if (menuIndex == 4)
						{
							if (sfxVolume > 1)
							{
								sfxVolume--;
							}
							if (sfxIsOn)
							{
								vol = (float)sfxVolume/5.0f;
								gameObject.audio.PlayOneShot(sfxRiff, vol);
							}
						}
						menuNavLast = time;
						UpdateSettingsMenuState();
					}
				}
				else if (!(controlValue2 <= controllerDeadZone) && !(time <= menuNavLast + menuNavInterval))
				{
					if (menuIndex == 2)
					{
						if (musicVolume < 5)
						{
							musicVolume++;
						}
						if (musicIsOn)
						{
							vol = (float)musicVolume/5.0f;
							gameObject.audio.PlayOneShot(musicRiff, vol);
						}
					}
					else if (menuIndex == 4)
					{
						if (sfxVolume < 5)
						{
							sfxVolume++;
						}
						if (sfxIsOn)
						{
							vol = (float)sfxVolume/5.0f;
							gameObject.audio.PlayOneShot(sfxRiff, vol);
						}
					}
					menuNavLast = time;
					UpdateSettingsMenuState();
				}

				if (cInput.GetButtonUp("P1_Start") || cInput.GetButtonUp("P1_Fire") || cInput.GetButtonUp("P1_TurretFire"))
				{
					if (menuIndex == 0)
					{
						// Sets full GUI alpha, then opens the graphics window and shows the cursor
						// for it.
						col = GUI.color;
						col.a = 1.0f;
						GUI.color = col;
						if (!handleGfxComponent._showWindow)
						{
							handleGfxComponent._showWindow = true;
							if (!Screen.showCursor)
							{
								Screen.showCursor = true;
							}
						}
					}
					else if (menuIndex == 1)
					{	// Music on/off
						if (musicIsOn)
						{
							musicIsOn = false;
						}
						else
						{
							musicIsOn = true;
						}
					}
					else if (menuIndex == 3)
					{	// SFX on/off
						if (sfxIsOn)
						{
							sfxIsOn = false;
						}
						else
						{
							sfxIsOn = true;
						}
					}
					UpdateSettingsMenuState();
				}

				// Settings are saved before the coroutine starts, and levelIsLoading then blocks
				// all further input.
				if (cInput.GetButton("P1_Back"))
				{
					levelIsLoading = true;
					SaveSettings();
					StartCoroutine(ProceedWithLevelLoad());
				}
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

	public virtual void LoadSettings ()
	{
		//
		// HandleSettingsScreenUI
		//
		int
			musicOn;
		int
			sfxOn;

		musicOn = PlayerPrefs.GetInt("music_on");
		if (musicOn == 0)
		{
			musicIsOn = true;
		}
		else
		{
			musicIsOn = false;
		}

		musicVolume = PlayerPrefs.GetInt("music_volume");
		// An unset music volume becomes 2 here rather than 1; an unset effects volume becomes 5.
		if (musicVolume == 0)
		{
			musicVolume = 2;
		}

		sfxOn = PlayerPrefs.GetInt("sfx_on");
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

	/// <summary>
	/// Writes the volumes as well as the on/off flags, with on stored as 0.
	/// </summary>
	public virtual void SaveSettings ()
	{
		if (!musicIsOn)
		{
			PlayerPrefs.SetInt("music_on", 1);
		}
		else
		{
			PlayerPrefs.SetInt("music_on", 0);
		}
		PlayerPrefs.SetInt("music_volume", musicVolume);

		if (!sfxIsOn)
		{
			PlayerPrefs.SetInt("sfx_on", 1);
		}
		else
		{
			PlayerPrefs.SetInt("sfx_on", 0);
		}
		PlayerPrefs.SetInt("sfx_volume", sfxVolume);
	}

	public virtual void UpdateSettingsMenuState ()
	{
		GUITexture
			go;

		go = (GUITexture)GameObject.Find("graphicsSettings").GetComponent(typeof(GUITexture));
		if (menuIndex == 0)
		{
			go.texture = listOfGfxButtons[1];
		}
		else
		{
			go.texture = listOfGfxButtons[0];
		}

		go = (GUITexture)GameObject.Find("musicOnOff").GetComponent(typeof(GUITexture));
		if (musicIsOn)
		{
			go = (GUITexture)GameObject.Find("musicOnOff").GetComponent(typeof(GUITexture));
			if (menuIndex == 1)
			{
				go.texture = listOfMusicButtons[3];
			}
			else
			{
				go.texture = listOfMusicButtons[2];
			}

			go = (GUITexture)GameObject.Find("musicVolumeBar").GetComponent(typeof(GUITexture));
			// The bar shows the stored volume only while music is on; while it is off, bar 0 is
			// shown.
			go.texture = listOfBars[musicVolume];
		}
		else
		{
			if (menuIndex == 1)
			{
				go.texture = listOfMusicButtons[1];
			}
			else
			{
				go.texture = listOfMusicButtons[0];
			}

			go = (GUITexture)GameObject.Find("musicVolumeBar").GetComponent(typeof(GUITexture));
			go.texture = listOfBars[0];
		}

		// The volume cursor is visible only on its own entry, marking the value the rotate axis
		// changes.
		go = (GUITexture)GameObject.Find("music_volume_cursor").GetComponent(typeof(GUITexture));
		if (menuIndex == 2)
		{
			go.enabled = true;
		}
		else
		{
			go.enabled = false;
		}

		go = (GUITexture)GameObject.Find("sfxOnOff").GetComponent(typeof(GUITexture));
		if (sfxIsOn)
		{
			if (menuIndex == 3)
			{
				go.texture = listOfSfxButtons[3];
			}
			else
			{
				go.texture = listOfSfxButtons[2];
			}

			go = (GUITexture)GameObject.Find("sfxVolumeBar").GetComponent(typeof(GUITexture));
			go.texture = listOfBars[sfxVolume];
		}
		else
		{
			if (menuIndex == 3)
			{
				go.texture = listOfSfxButtons[1];
			}
			else
			{
				go.texture = listOfSfxButtons[0];
			}

			go = (GUITexture)GameObject.Find("sfxVolumeBar").GetComponent(typeof(GUITexture));
			go.texture = listOfBars[0];
		}

		go = (GUITexture)GameObject.Find("sfx_volume_cursor").GetComponent(typeof(GUITexture));
		if (menuIndex == 4)
		{
			go.enabled = true;
		}
		else
		{
			go.enabled = false;
		}
	}
}
