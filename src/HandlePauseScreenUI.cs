/*
 * Pause overlay that follows the isGamePaused flag of the HandleGameDescriptor on the same object,
 * showing its GUITextures when the flag turns on and hiding them when it clears. While the game is
 * paused, player one's vertical axis moves a highlight over five entries and Fire acts on the
 * highlighted one. The entries are: toggle a pending player-two choice, continue, toggle music,
 * toggle effects, or quit to title. The player-two choice is kept in a copy and only applied to
 * the game on Continue. The music and effects flags are read from and saved back to the same
 * preference keys as the other screens, where 0 means on.
 */
using UnityEngine;

[System.Serializable]
public class HandlePauseScreenUI : MonoBehaviour
{
	private bool                         musicIsOn;
	private int                          musicVolume;
	private bool                         sfxIsOn;
	private int                          sfxVolume;
	public Texture                       player2IsActiveTexture;
	public Texture                       player2IsActiveSelTexture;
	public Texture                       player2IsNotActiveTexture;
	public Texture                       player2IsNotActiveSelTexture;
	public Texture                       continueGameTexture;
	public Texture                       continueGameSelTexture;
	public Texture                       musicOffTexture;
	public Texture                       musicOffSelTexture;
	public Texture                       musicOnTexture;
	public Texture                       musicOnSelTexture;
	public Texture                       sfxOffTexture;
	public Texture                       sfxOffSelTexture;
	public Texture                       sfxOnTexture;
	public Texture                       sfxOnSelTexture;
	public Texture                       quitToTitleTexture;
	public Texture                       quitToTitleSelTexture;
	private float                        controllerDeadZone;
	/// <summary>
	/// Runs from 1 to 5 over player two, continue, music, effects and quit; 0 is never used, which
	/// is why nosMenuEntries is 6.
	/// </summary>
	public int                           menuIndex;
	private int                          nosMenuEntries;
	private float                        menuNavLast;
	/// <summary>
	/// Minimum number of seconds between two highlight moves while the stick is held.
	/// </summary>
	private float                        menuNavInterval;
	private HandleGameDescriptor         gameDescScript;
	/// <summary>
	/// Pending player-two state edited by entry 1; when Continue is chosen it is compared with the
	/// game's player2Active.
	/// </summary>
	public bool                          player2ActiveCopy;
	/// <summary>
	/// Tracks whether the overlay is shown, so ShowPauseMenu and HidePauseMenu run only when the
	/// pause flag changes.
	/// </summary>
	public bool                          pauseMenuActive;
	private HandleGamePlaythroughGuid2   handleGamePlaythroughGuidComponent2;

	public HandlePauseScreenUI ()
	{
		// Axis values between -0.5 and 0.5 are ignored.
		controllerDeadZone = 0.5f;
		nosMenuEntries = 6;
		menuNavInterval = 0.5f;
	}

	public virtual void Start ()
	{
		LoadAudioSettings();
		// When music is on, only the volume is set here and playback is left as it is; when it is
		// off, the source is stopped.
		if (musicIsOn)
		{
			gameObject.audio.volume = (musicVolume*0.2f);
		}
		else
		{
			gameObject.audio.Stop();
		}
		gameDescScript = (HandleGameDescriptor)gameObject.GetComponent(typeof(HandleGameDescriptor));
		handleGamePlaythroughGuidComponent2 = (HandleGamePlaythroughGuid2)gameObject.GetComponent(typeof(HandleGamePlaythroughGuid2));
		// The overlay starts hidden, and Update shows it once the game is paused.
		HidePauseMenu();
		menuNavLast = Time.time;
	}

	//
	// Read pad input
	//
	public virtual void Update ()
	{
		if (!gameDescScript.isGamePaused)
		{
			if (pauseMenuActive)
			{
				pauseMenuActive = false;
				HidePauseMenu();
			}
		}
		else
		{
			if (gameDescScript.isGamePaused && !pauseMenuActive)
			{
				pauseMenuActive = true;
				// Each time the menu opens, the highlight starts on Continue and the player-two
				// choice starts from the game's current state.
				menuIndex = 2;
				player2ActiveCopy = gameDescScript.player2Active;
				ShowPauseMenu();
				UpdatePauseMenuState();
			}
			float time = Time.time;
			float verticalMove = cInput.GetAxis("P1_Move");
			// A positive axis moves the highlight up by lowering the index, wrapping from 1 to 5:
			// at 1 the index becomes 0, which is then replaced by 6-1=5.
			if (!(verticalMove <= controllerDeadZone))
			{
				// A move is taken only if more than menuNavInterval seconds have passed, so a held
				// stick steps once every half second.
				if (!(time <= menuNavLast + menuNavInterval))
				{
					menuIndex--;
					if (menuIndex < 1)
					{
						menuIndex = nosMenuEntries - 1;
					}
					menuNavLast = time;
					UpdatePauseMenuState();
				}
			}
			else if (!(verticalMove >= -controllerDeadZone) && !(time <= menuNavLast + menuNavInterval))
			{
				// A negative axis moves the highlight down, wrapping to 1 when the index reaches
				// 6.
				menuIndex++;
				if (menuIndex >= nosMenuEntries)
				{
					menuIndex = 1;
				}
				menuNavLast = time;
				UpdatePauseMenuState();
			}

			// GetButtonUp is true only on release, so one press acts only once.
			if (cInput.GetButtonUp("P1_Fire"))
			{
				if (menuIndex == 1)
				{	// Add/Remove 2nd player
					if (player2ActiveCopy)
					{
						player2ActiveCopy = false;
					}
					else
					{
						player2ActiveCopy = true;
					}
				}
				else if (menuIndex == 2)
				{	// Continue game
					// Settings are saved before resuming, so toggles made during the pause
					// persist.
					SaveSettings();
					// Only a difference between the copy and the game's state causes a spawn or
					// despawn, and each is reported through the playthrough component before the
					// game is changed.
					if (player2ActiveCopy && !gameDescScript.player2Active) // Add player 2
					{
						handleGamePlaythroughGuidComponent2.ReportPlayer2Spawn();
						gameDescScript.player2Active = true;
						gameDescScript.SpawnPlayer(2);
					}
					else if (!player2ActiveCopy && gameDescScript.player2Active) // Remove player 2
					{
						handleGamePlaythroughGuidComponent2.ReportPlayer2Despawn();
						gameDescScript.player2Active = false;
						gameDescScript.DestroyPlayer(2);
					}
					// Clearing the flag makes the next Update hide the overlay and stop reading
					// menu input.
					gameDescScript.isGamePaused = false;
				}
				else if (menuIndex == 3)
				{	// Music on/off
					if (musicIsOn)
					{
						musicIsOn = false;
					}
					else
					{
						musicIsOn = true;
					}
					// The new music state takes effect at once, unlike the effects toggle below,
					// which only changes the flag.
					if (musicIsOn)
					{
						gameObject.audio.volume = (musicVolume*0.2f);
						gameObject.audio.Play();
					}
					else
					{
						gameObject.audio.Stop();
					}
				}
				else if (menuIndex == 4)
				{	// SFX on/off
					// The effects flag is exposed through GetSfxSetting and saved by SaveSettings.
					if (sfxIsOn)
					{
						sfxIsOn = false;
					}
					else
					{
						sfxIsOn = true;
					}
				}
				else if (menuIndex == 5)
				{	// Quit to title
					SaveSettings();
					Application.LoadLevel("GameTitleScreen");
				}
				// Redraws after any action, so the highlight and on/off textures match the new
				// state.
				UpdatePauseMenuState();
			}
		}
	}

	/// <summary>
	/// Decodes the settings as the other screens do: 0 in music_on or sfx_on means on, and an unset
	/// volume becomes 1 for music and 5 for effects.
	/// </summary>
	public virtual void LoadAudioSettings ()
	{
		//
		// HandlePauseScreenUI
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
		if (sfxVolume == 0)
		{
			sfxVolume = 5;
		}
	}

	/// <summary>
	/// Writes only the two on/off flags, inverted so that 0 means on; the volumes are not written
	/// here.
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

		if (!sfxIsOn)
		{
			PlayerPrefs.SetInt("sfx_on", 1);
		}
		else
		{
			PlayerPrefs.SetInt("sfx_on", 0);
		}
	}

	/// <summary>
	/// Every call looks up each named object in the scene, so all of them must exist; ShowPauseMenu
	/// and HidePauseMenu cover the same seven objects.
	/// </summary>
	public virtual void ShowPauseMenu ()
	{
		GUITexture
			go = null;

		go = (GUITexture)GameObject.Find("pause_tex").GetComponent(typeof(GUITexture));
		go.enabled = true;
		go = (GUITexture)GameObject.Find("pause_pl1ActiveTexture").GetComponent(typeof(GUITexture));
		go.enabled = true;
		go = (GUITexture)GameObject.Find("pause_pl2ActiveTexture").GetComponent(typeof(GUITexture));
		go.enabled = true;
		go = (GUITexture)GameObject.Find("pause_continueGameTexture").GetComponent(typeof(GUITexture));
		go.enabled = true;
		go = (GUITexture)GameObject.Find("pause_musicOnOffTexture").GetComponent(typeof(GUITexture));
		go.enabled = true;
		go = (GUITexture)GameObject.Find("pause_sfxOnOffTexture").GetComponent(typeof(GUITexture));
		go.enabled = true;
		go = (GUITexture)GameObject.Find("pause_QuitToTitleTexture").GetComponent(typeof(GUITexture));
		go.enabled = true;
	}

	public virtual void HidePauseMenu ()
	{
		GUITexture
			go = null;

		go = (GUITexture)GameObject.Find("pause_tex").GetComponent(typeof(GUITexture));
		go.enabled = false;
		go = (GUITexture)GameObject.Find("pause_pl1ActiveTexture").GetComponent(typeof(GUITexture));
		go.enabled = false;
		go = (GUITexture)GameObject.Find("pause_pl2ActiveTexture").GetComponent(typeof(GUITexture));
		go.enabled = false;
		go = (GUITexture)GameObject.Find("pause_continueGameTexture").GetComponent(typeof(GUITexture));
		go.enabled = false;
		go = (GUITexture)GameObject.Find("pause_musicOnOffTexture").GetComponent(typeof(GUITexture));
		go.enabled = false;
		go = (GUITexture)GameObject.Find("pause_sfxOnOffTexture").GetComponent(typeof(GUITexture));
		go.enabled = false;
		go = (GUITexture)GameObject.Find("pause_QuitToTitleTexture").GetComponent(typeof(GUITexture));
		go.enabled = false;
	}

	/// <summary>
	/// Picks each entry's texture from its state and from whether menuIndex points at it. For
	/// example, with music on and menuIndex 3 it shows musicOnSelTexture, and with any other index
	/// it shows musicOnTexture. Continue and quit have only a selected and an unselected form.
	/// </summary>
	public virtual void UpdatePauseMenuState ()
	{
		GUITexture
			tex = null;

		tex = (GUITexture)GameObject.Find("pause_pl2ActiveTexture").GetComponent(typeof(GUITexture));
		if (player2ActiveCopy)
		{
			if (menuIndex == 1)
			{
				tex.texture = player2IsActiveSelTexture;
			}
			else
			{
				tex.texture = player2IsActiveTexture;
			}
		}
		else
		{
			if (menuIndex == 1)
			{
				tex.texture = player2IsNotActiveSelTexture;
			}
			else
			{
				tex.texture = player2IsNotActiveTexture;
			}
		}

		tex = (GUITexture)GameObject.Find("pause_continueGameTexture").GetComponent(typeof(GUITexture));
		if (menuIndex == 2)
		{
			tex.texture = continueGameSelTexture;
		}
		else
		{
			tex.texture = continueGameTexture;
		}

		tex = (GUITexture)GameObject.Find("pause_musicOnOffTexture").GetComponent(typeof(GUITexture));
		if (musicIsOn)
		{
			if (menuIndex == 3)
			{
				tex.texture = musicOnSelTexture;
			}
			else
			{
				tex.texture = musicOnTexture;
			}
		}
		else
		{
			if (menuIndex == 3)
			{
				tex.texture = musicOffSelTexture;
			}
			else
			{
				tex.texture = musicOffTexture;
			}
		}

		tex = (GUITexture)GameObject.Find("pause_sfxOnOffTexture").GetComponent(typeof(GUITexture));
		if (sfxIsOn)
		{
			if (menuIndex == 4)
			{
				tex.texture = sfxOnSelTexture;
			}
			else
			{
				tex.texture = sfxOnTexture;
			}
		}
		else
		{
			if (menuIndex == 4)
			{
				tex.texture = sfxOffSelTexture;
			}
			else
			{
				tex.texture = sfxOffTexture;
			}
		}

		tex = (GUITexture)GameObject.Find("pause_QuitToTitleTexture").GetComponent(typeof(GUITexture));
		if (menuIndex == 5)
		{
			tex.texture = quitToTitleSelTexture;
		}
		else
		{
			tex.texture = quitToTitleTexture;
		}
	}

	/// <summary>
	/// Returns the current flag, including toggles made during this pause that are not yet saved.
	/// </summary>
	public virtual bool GetSfxSetting ()
	{
		return sfxIsOn;
	}

	public virtual int GetSfxVolume ()
	{
		return sfxVolume;
	}

	public virtual bool GetMusicSetting ()
	{
		return musicIsOn;
	}

	/// <summary>
	/// Returns the volume as loaded in Start: the stored value, or 1 if none was stored.
	/// </summary>
	public virtual int GetMusicVolume ()
	{
		return musicVolume;
	}
}
