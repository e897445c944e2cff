/*
 * Pre-game screen where players join, the saved level is shown and the game is launched. Fire or
 * TurretFire toggles player one's join and the press-start prompt, and P2_Fire toggles player two.
 * Once player one has joined, holding Start writes both players' active flags to the preferences
 * and loads a level, registering the playthrough first. Back returns to the title. OnGUI draws the
 * level as two digit textures at the levelText object's position, which relies on Start having
 * found that text and the camera.
 */
using UnityEngine;
using System;
using System.Collections;

[System.Serializable]
public class HandleSetupControlsScreenUI : MonoBehaviour
{
	private bool           player1Joined;
	private bool           player2Joined;
	public Texture         player1JoinTexture;
	public Texture         player1JoinedTexture;
	public Texture         player2JoinTexture;
	public Texture         player2JoinedTexture;
	public int             currLevel;
	private GUIText        levelNrText;
	public AudioClip       navSound;
	public AudioClip       optSound;
	public Texture[]       ListOfLevelFontNumbers;
	private Camera         gameCamera;
	private bool           musicIsOn;
	private int            musicVolume;
	private bool           sfxIsOn;
	private int            sfxVolume;
	private bool           levelIsLoading;
	public HandleSetupControlsScreenUI ()
	{
	}

	public virtual void Start ()
	{
		LoadAudioSettings();
		if (musicIsOn)
		{
			gameObject.audio.volume = (musicVolume*0.2f);
		}
		else
		{
			gameObject.audio.Stop();
		}
		currLevel = PlayerPrefs.GetInt("current_level");
		// With no saved level (a missing key reads as 0) the game goes on from level 1.
		if (currLevel < 1)
		{
			currLevel = 1;
		}
		levelNrText = (GUIText)GameObject.Find("levelText").GetComponent(typeof(GUIText));
		// Formats the level with two digits, so level 7 reads "07".
		levelNrText.text = currLevel.ToString("D2");
		GUITexture go = (GUITexture)GameObject.Find("pressStart_texture").GetComponent(typeof(GUITexture));
		// The prompt stays hidden until player one joins.
		go.enabled = false;
		gameCamera = GameObject.Find("Main Camera").GetComponent("Camera") as Camera;
	}

	public virtual void Update ()
	{
		if (!levelIsLoading)
		{
			if (player1Joined)
			{
				if (cInput.GetButton("P1_Start"))
				{
					PlayerPrefs.SetInt("player1_active", 1);
					if (player2Joined)
					{
						PlayerPrefs.SetInt("player2_active", 1);
					}
					else
					{
						PlayerPrefs.SetInt("player2_active", 0);
					}
					string levelToLoad = null;
					// For level 1, this loads FullGameLevel1 and calls StartNewGameGuid along with
					// the platform, session and new-game registrations. Any later level loads
					// PlGen and registers only the platform and session.
					if (currLevel == 1)
					{
						levelToLoad = ("FullGameLevel" + currLevel);
						((HandleGamePlaythroughGuid)gameObject.GetComponent(typeof(HandleGamePlaythroughGuid))).StartNewGameGuid();
						((HandleGamePlaythroughGuid)gameObject.GetComponent(typeof(HandleGamePlaythroughGuid))).RegisterPlatform();
						((HandleGamePlaythroughGuid)gameObject.GetComponent(typeof(HandleGamePlaythroughGuid))).RegisterSession();
						((HandleGamePlaythroughGuid)gameObject.GetComponent(typeof(HandleGamePlaythroughGuid))).RegisterNewGame();
					}
					else
					{
						levelToLoad = "PlGen";
						((HandleGamePlaythroughGuid)gameObject.GetComponent(typeof(HandleGamePlaythroughGuid))).RegisterPlatform();
						((HandleGamePlaythroughGuid)gameObject.GetComponent(typeof(HandleGamePlaythroughGuid))).RegisterSession();
					}
					levelIsLoading = true;
					StartCoroutine(ProceedWithLevelLoad(levelToLoad));
				}
			}
			// Back is not taken in the frame that started a level load, so only one load starts.
			if (cInput.GetButton("P1_Back") && !levelIsLoading)
			{
				levelIsLoading = true;
				StartCoroutine(ProceedWithLevelLoad("GameTitleScreen"));
			}
			GUITexture go = null;
			// Acting on release of either fire button means a held button toggles the join only
			// once.
			if (cInput.GetButtonUp("P1_Fire") || cInput.GetButtonUp("P1_TurretFire"))
			{
				if (player1Joined)
				{
					player1Joined = false;
					go = (GUITexture)GameObject.Find("player1_join_texture").GetComponent(typeof(GUITexture));
					go.texture = player1JoinTexture;
					go = (GUITexture)GameObject.Find("pressStart_texture").GetComponent(typeof(GUITexture));
					go.enabled = false;
				}
				else
				{
					player1Joined = true;
					go = (GUITexture)GameObject.Find("player1_join_texture").GetComponent(typeof(GUITexture));
					go.texture = player1JoinedTexture;
					go = (GUITexture)GameObject.Find("pressStart_texture").GetComponent(typeof(GUITexture));
					go.enabled = true;
				}
			}
			if (cInput.GetButtonUp("P2_Fire"))
			{
				go = (GUITexture)GameObject.Find("player2_join_texture").GetComponent(typeof(GUITexture));
				if (player2Joined)
				{
					player2Joined = false;
					go.texture = player2JoinTexture;
				}
				else
				{
					player2Joined = true;
					go.texture = player2JoinedTexture;
				}
			}
		}
	}

	public virtual void OnGUI ()
	{
		DrawLevelNumber();
	}

	public virtual void DrawLevelNumber ()
	{
		Texture
			o;
		int[]
			levelNrTextPixelPos;
		int
			levelNrFontTexture0;
		int
			levelNrFontTexture1;

		o = null;
		levelNrTextPixelPos = new int[2];
		// Splits the level into tens and units digits, so 12 gives textures 1 and 2; the list
		// needs an entry for every digit drawn.
		levelNrFontTexture0 = currLevel/10;
		levelNrFontTexture1 = currLevel%10;
		// transform.position holds viewport fractions, so x times pixelWidth plus the pixel offset
		// gives the screen x; for example, 0.5*800+10 = 410.
		levelNrTextPixelPos[0] = (int)(levelNrText.transform.position.x*gameCamera.pixelWidth + levelNrText.pixelOffset.x);
		// y is flipped because GUI rectangles count from the top while viewport coordinates count
		// from the bottom; for example, (1-0.9)*600-5 = 55.
		levelNrTextPixelPos[1] = (int)((1.0f-levelNrText.transform.position.y)*gameCamera.pixelHeight - levelNrText.pixelOffset.y);
		o = ListOfLevelFontNumbers[levelNrFontTexture0];
		Graphics.DrawTexture(new Rect(levelNrTextPixelPos[0], levelNrTextPixelPos[1], (float)o.width, (float)o.height), o);
		// The units digit is drawn directly to the right of the tens digit, shifted by that
		// digit's width.
		levelNrTextPixelPos[0] = levelNrTextPixelPos[0] + o.width;
		o = ListOfLevelFontNumbers[levelNrFontTexture1];
		Graphics.DrawTexture(new Rect(levelNrTextPixelPos[0], levelNrTextPixelPos[1], (float)o.width, (float)o.height), o);
	}

	public virtual IEnumerator ProceedWithLevelLoad (string levelName)
	{
		if (sfxIsOn)
		{
			gameObject.audio.volume = (sfxVolume*0.2f);
			// The volume is set from the effects setting before the one-shot navigation sound,
			// then the load waits one second.
			gameObject.audio.PlayOneShot(navSound);
		}
		yield return new WaitForSeconds(1);
		Application.LoadLevel(levelName);
	}

	/// <summary>
	/// 0 in music_on or sfx_on means on; an unset music volume becomes 1 and an unset effects
	/// volume becomes 5.
	/// </summary>
	public virtual void LoadAudioSettings ()
	{
		//
		// HandleSetupControlsScreenUI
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
		if (musicVolume == 0)
		{
			musicVolume = 1;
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
}
