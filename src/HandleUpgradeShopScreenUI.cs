/*
 * Runs a two-player upgrade shop. Start reads the current level, which players are active, the
 * audio settings and each active player's saved stats from PlayerPrefs into fields, and shows them
 * on named GUIText and GUITexture objects. Update lets each active player move a cursor over eight
 * entries and spend stars on upgrades. Back reloads the saved stats, and Start saves them and
 * begins a coroutine that loads the next scene. OnGUI draws the level number as two digit
 * textures. The bars list must be filled before stats are loaded, because the load and purchase
 * paths index into it.
 */
using System;
using System.Collections;
using UnityEngine;
using Array = UnityScript.Lang.Array;

[Serializable]
public class HandleUpgradeShopScreenUI : MonoBehaviour
{
	/// <summary>
	/// Sets the defaults: the axis must pass ±0.5 to count, there are eight menu entries (indices
	/// 0–7, matching the eight purchase branches in Update), and a held stick gives one cursor step
	/// per 0.5 s.
	/// </summary>
	public HandleUpgradeShopScreenUI()
	{
		controllerDeadZone = 0.5F;
		nosMenuEntries = 8;
		menuNavInterval = 0.5F;
	}

	public virtual void  Start()
	{
		LoadAudioSettings();
		// bars[n] is the texture for level n, from 0 to 5. Level stats are capped at 5, so they
		// stay within these six entries.
		bars = new Array();
		bars.push(bar_0);
		bars.push(bar_1);
		bars.push(bar_2);
		bars.push(bar_3);
		bars.push(bar_4);
		bars.push(bar_5);
		currLevel = PlayerPrefs.GetInt("current_level");
		levelNrText = (GUIText) GameObject.Find("levelText").GetComponent(typeof(GUIText));
		// D2 pads to two digits, so level 7 shows as "07".
		levelNrText.text = currLevel.ToString("D2");
		int activeFlag;
		activeFlag = new int();
		// A missing key reads as 0, so a player counts as active only if a nonzero flag was saved.
		activeFlag = PlayerPrefs.GetInt("player1_active");
		if (activeFlag == 0)
			player1ActiveCopy = false;
		else
			player1ActiveCopy = true;
		activeFlag = PlayerPrefs.GetInt("player2_active");
		if (activeFlag == 0)
			player2ActiveCopy = false;
		else
			player2ActiveCopy = true;
		if (player1ActiveCopy == true)
			LoadPlayer1Prefs();
		// When player 2 is inactive, their cursor is hidden, though Update still positions it.
		if (player2ActiveCopy == true)
			LoadPlayer2Prefs();
		else
		{
			GUITexture p2Cursor = (GUITexture) GameObject.Find("pl2_shop_cursor").GetComponent(typeof(GUITexture));
			p2Cursor.enabled = false;
		}
		// DrawLevelNumber uses this camera's pixel size to place the digits.
		gameCamera = GameObject.Find("Main Camera").GetComponent("Camera") as Camera;
	}

	public virtual void  Update()
	{
		float now = Time.time;
		float moveAxis;
		moveAxis = new float();
		bool firePressed = false;
		// Once a Start press has begun the load, all input is ignored, so the save and the
		// coroutine are not repeated on later frames while the button is held.
		if (levelIsLoading)
		{
			return;
		}
		if (player1ActiveCopy == true)
		{
			if (cInput.GetButton("P1_Start"))
			{
				// Stats are saved before the coroutine starts, so the next scene reads the
				// purchases made here.
				SavePlayerDefs();
				levelIsLoading = true;
				StartCoroutine(ProceedWithLevelLoad());
			}
			// Back rereads the saved stats and undoes every purchase made since the screen opened,
			// because nothing is written to PlayerPrefs until Start.
			if (cInput.GetButtonUp("P1_Back"))
			{
				if (sfxIsOn)
				{
					gameObject.audio.volume = sfxVolume;
					gameObject.audio.PlayOneShot(reset_sound);
				}
				LoadPlayer1Prefs();
			}
			moveAxis = cInput.GetAxis("P1_Move");
			// A positive axis lowers the index, which, by the cursor formula at the end of Update,
			// moves the cursor up the screen. The index wraps from 0 to 7 and back. A held stick
			// repeats at most once per menuNavInterval.
			if (moveAxis > controllerDeadZone)
			{
				if (now > p1MenuNavLast + menuNavInterval)
				{
					pl1_menuIndex--;
					if (pl1_menuIndex < 0)
						pl1_menuIndex = nosMenuEntries - 1;
					p1MenuNavLast = now;
				}
			}
			else if (moveAxis < -controllerDeadZone && now > p1MenuNavLast + menuNavInterval)
			{
				pl1_menuIndex++;
				if (pl1_menuIndex >= nosMenuEntries)
					pl1_menuIndex = 0;
				p1MenuNavLast = now;
			}
			firePressed = cInput.GetButton("P1_Fire");
			// pl1_wait_for_button limits purchases to one per press. It is set on the first frame
			// the button is down and cleared only on a frame when it is up.
			if (firePressed && !pl1_wait_for_button)
			{
				pl1_wait_for_button = true;
				// Each entry checks cost and cap before buying: gun rotation costs 2 stars, tank
				// speed and shot range 3, force fields 4, and the rest 5. Levels stop at 5 and
				// counts at 9. For example, with 4 stars, buying tank speed leaves 1, and a second
				// try does nothing.
				if (pl1_menuIndex == 0)
				{
					if (p1_stars >= 2 && p1_gun_rot_level < 5)
					{
						p1_gun_rot_level++;
						p1_stars = p1_stars - 2;
						GUITexture p1_gun_rotation_level = (GUITexture) GameObject.Find("pl1_gun_rot_level").GetComponent(typeof(GUITexture));
						// The level just bought selects its bar texture, so reaching level 3 shows
						// bar_3.
						p1_gun_rotation_level.texture = bars[p1_gun_rot_level] as Texture;
					}
				}
				else if (pl1_menuIndex == 1)
				{
					if (p1_stars >= 3 && p1_tank_spd < 5)
					{
						p1_tank_spd++;
						p1_stars = p1_stars - 3;
						GUITexture p1_tank_speed_level = (GUITexture) GameObject.Find("pl1_tank_spd_level").GetComponent(typeof(GUITexture));
						p1_tank_speed_level.texture = bars[p1_tank_spd] as Texture;
					}
				}
				else if (pl1_menuIndex == 2)
				{
					if (p1_stars >= 3 && p1_shot_rng_level < 5)
					{
						p1_shot_rng_level++;
						p1_stars = p1_stars - 3;
						GUITexture p1_shot_range_level = (GUITexture) GameObject.Find("pl1_inc_shot_rng_level").GetComponent(typeof(GUITexture));
						p1_shot_range_level.texture = bars[p1_shot_rng_level] as Texture;
					}
				}
				else if (pl1_menuIndex == 3)
				{
					if (p1_stars >= 4 && p1_nos_force_shlds < 9)
					{
						p1_nos_force_shlds++;
						p1_stars = p1_stars - 4;
						GUIText p1_number_of_force_fields = (GUIText) GameObject.Find("pl1_nos_shields").GetComponent(typeof(GUIText));
						p1_number_of_force_fields.text = p1_nos_force_shlds.ToString();
					}
				}
				else if (pl1_menuIndex == 4)
				{
					if (p1_stars >= 5 && p1_shot_pwr_level < 5)
					{
						p1_shot_pwr_level++;
						p1_stars = p1_stars - 5;
						GUITexture p1_shot_power_level = (GUITexture) GameObject.Find("pl1_inc_shot_power_level").GetComponent(typeof(GUITexture));
						p1_shot_power_level.texture = bars[p1_shot_pwr_level] as Texture;
					}
				}
				else if (pl1_menuIndex == 5)
				{
					if (p1_stars >= 5 && p1_nos_smart_bmbs < 9)
					{
						// Bombs come in threes but are capped at 9. With 8 bombs, a purchase gives
						// 9 and still costs 5 stars.
						p1_nos_smart_bmbs = p1_nos_smart_bmbs + 3;
						if (p1_nos_smart_bmbs > 9)
							p1_nos_smart_bmbs = 9;
						p1_stars = p1_stars - 5;
						GUIText p1_number_of_smart_bombs = (GUIText) GameObject.Find("pl1_nos_smarts").GetComponent(typeof(GUIText));
						p1_number_of_smart_bombs.text = p1_nos_smart_bmbs.ToString();
					}
				}
				else if (pl1_menuIndex == 6)
				{
					if (p1_stars >= 5 && p1_nos_cannon_bmbs < 9)
					{
						p1_nos_cannon_bmbs = p1_nos_cannon_bmbs + 3;
						if (p1_nos_cannon_bmbs > 9)
							p1_nos_cannon_bmbs = 9;
						p1_stars = p1_stars - 5;
						GUIText p1_number_of_cannon_bombs = (GUIText) GameObject.Find("pl1_nos_cannons").GetComponent(typeof(GUIText));
						p1_number_of_cannon_bombs.text = p1_nos_cannon_bmbs.ToString();
					}
				}
				else if (pl1_menuIndex == 7)
				{
					if (p1_stars >= 5 && p1_lives < 9)
					{
						p1_lives++;
						p1_stars = p1_stars - 5;
						GUIText p1_number_spares = (GUIText) GameObject.Find("pl1_nos_lives").GetComponent(typeof(GUIText));
						p1_number_spares.text = p1_lives.ToString();
					}
				}
				// The star count is redrawn on every press, even when nothing was bought.
				GUIText p1_number_stars = (GUIText) GameObject.Find("pl1_nos_stars").GetComponent(typeof(GUIText));
				p1_number_stars.text = p1_stars.ToString();
			}
			else if (!firePressed && pl1_wait_for_button)
			{
				pl1_wait_for_button = false;
			}
		}
		// Player 2 follows the same steps with the P2 inputs and fields. Both players are read in
		// the same frame, so they can shop at once.
		if (player2ActiveCopy == true)
		{
			if (cInput.GetButton("P2_Start"))
			{
				SavePlayerDefs();
				levelIsLoading = true;
				StartCoroutine(ProceedWithLevelLoad());
			}
			if (cInput.GetButtonUp("P2_Back"))
			{
				if (sfxIsOn)
				{
					gameObject.audio.volume = sfxVolume;
					gameObject.audio.PlayOneShot(reset_sound);
				}
				LoadPlayer2Prefs();
			}
			moveAxis = cInput.GetAxis("P2_Move");
			if (moveAxis > controllerDeadZone)
			{
				if (now > p2MenuNavLast + menuNavInterval)
				{
					pl2_menuIndex--;
					if (pl2_menuIndex < 0)
						pl2_menuIndex = nosMenuEntries - 1;
					p2MenuNavLast = now;
				}
			}
			else if (moveAxis < -controllerDeadZone && now > p2MenuNavLast + menuNavInterval)
			{
				pl2_menuIndex++;
				if (pl2_menuIndex >= nosMenuEntries)
					pl2_menuIndex = 0;
				p2MenuNavLast = now;
			}
			firePressed = cInput.GetButton("P2_Fire");
			if (firePressed && !pl2_wait_for_button)
			{
				pl2_wait_for_button = true;
				if (pl2_menuIndex == 0)
				{
					if (p2_stars >= 2 && p2_gun_rot_level < 5)
					{
						p2_gun_rot_level++;
						p2_stars = p2_stars - 2;
						GUITexture p2_gun_rotation_level = (GUITexture) GameObject.Find("pl2_gun_rot_level").GetComponent(typeof(GUITexture));
						p2_gun_rotation_level.texture = bars[p2_gun_rot_level] as Texture;
					}
				}
				else if (pl2_menuIndex == 1)
				{
					if (p2_stars >= 3 && p2_tank_spd < 5)
					{
						p2_tank_spd++;
						p2_stars = p2_stars - 3;
						GUITexture p2_tank_speed_level = (GUITexture) GameObject.Find("pl2_tank_spd_level").GetComponent(typeof(GUITexture));
						p2_tank_speed_level.texture = bars[p2_tank_spd] as Texture;
					}
				}
				else if (pl2_menuIndex == 2)
				{
					if (p2_stars >= 3 && p2_shot_rng_level < 5)
					{
						p2_shot_rng_level++;
						p2_stars = p2_stars - 3;
						GUITexture p2_shot_range_level = (GUITexture) GameObject.Find("pl2_inc_shot_rng_level").GetComponent(typeof(GUITexture));
						p2_shot_range_level.texture = bars[p2_shot_rng_level] as Texture;
					}
				}
				else if (pl2_menuIndex == 3)
				{
					if (p2_stars >= 4 && p2_nos_force_shlds < 9)
					{
						p2_nos_force_shlds++;
						p2_stars = p2_stars - 4;
						GUIText p2_number_of_force_fields = (GUIText) GameObject.Find("pl2_nos_shields").GetComponent(typeof(GUIText));
						p2_number_of_force_fields.text = p2_nos_force_shlds.ToString();
					}
				}
				else if (pl2_menuIndex == 4)
				{
					if (p2_stars >= 5 && p2_shot_pwr_level < 5)
					{
						p2_shot_pwr_level++;
						p2_stars = p2_stars - 5;
						GUITexture p2_shot_power_level = (GUITexture) GameObject.Find("pl2_inc_shot_power_level").GetComponent(typeof(GUITexture));
						p2_shot_power_level.texture = bars[p2_shot_pwr_level] as Texture;
					}
				}
				else if (pl2_menuIndex == 5)
				{
					if (p2_stars >= 5 && p2_nos_smart_bmbs < 9)
					{
						p2_nos_smart_bmbs = p2_nos_smart_bmbs + 3;
						if (p2_nos_smart_bmbs > 9)
							p2_nos_smart_bmbs = 9;
						p2_stars = p2_stars - 5;
						GUIText p2_number_of_smart_bombs = (GUIText) GameObject.Find("pl2_nos_smarts").GetComponent(typeof(GUIText));
						p2_number_of_smart_bombs.text = p2_nos_smart_bmbs.ToString();
					}
				}
				else if (pl2_menuIndex == 6)
				{
					if (p2_stars >= 5 && p2_nos_cannon_bmbs < 9)
					{
						p2_nos_cannon_bmbs = p2_nos_cannon_bmbs + 3;
						if (p2_nos_cannon_bmbs > 9)
							p2_nos_cannon_bmbs = 9;
						p2_stars = p2_stars - 5;
						GUIText p2_number_of_cannon_bombs = (GUIText) GameObject.Find("pl2_nos_cannons").GetComponent(typeof(GUIText));
						p2_number_of_cannon_bombs.text = p2_nos_cannon_bmbs.ToString();
					}
				}
				else if (pl2_menuIndex == 7)
				{
					if (p2_stars >= 5 && p2_lives < 9)
					{
						p2_lives++;
						p2_stars = p2_stars - 5;
						GUIText p2_number_spares = (GUIText) GameObject.Find("pl2_nos_lives").GetComponent(typeof(GUIText));
						p2_number_spares.text = p2_lives.ToString();
					}
				}
				GUIText p2_number_stars = (GUIText) GameObject.Find("pl2_nos_stars").GetComponent(typeof(GUIText));
				p2_number_stars.text = p2_stars.ToString();
			}
			else if (!firePressed && pl2_wait_for_button)
			{
				pl2_wait_for_button = false;
			}
		}
		// The cursor's y in pixels is 157 − 50·index, so entry 0 sits at 157, entry 3 at 7 and
		// entry 7 at −193. Both cursors are placed every frame.
		GUITexture p1_shop_cursor = (GUITexture) GameObject.Find("pl1_shop_cursor").GetComponent(typeof(GUITexture));
		GUITexture p2_shop_cursor;
		int p1CursorY = 157 - pl1_menuIndex * 50;
		Rect p1CursorRect = p1_shop_cursor.pixelInset;
		p1CursorRect.y = p1CursorY;
		p1_shop_cursor.pixelInset = p1CursorRect;
		p2_shop_cursor = (GUITexture) GameObject.Find("pl2_shop_cursor").GetComponent(typeof(GUITexture));
		int p2CursorY = 157 - pl2_menuIndex * 50;
		Rect p2CursorRect = p2_shop_cursor.pixelInset;
		p2CursorRect.y = p2CursorY;
		p2_shop_cursor.pixelInset = p2CursorRect;
	}

	public virtual void  OnGUI()
	{
		DrawLevelNumber();
	}

	/// <summary>
	/// Draws currLevel as two textures from ListOfLevelFontNumbers, tens then units. Level 37 draws
	/// digit 3, then digit 7 shifted right by the first texture's width. Only two digits are drawn.
	/// </summary>
	public virtual void  DrawLevelNumber()
	{
		Texture theLevelFontNr = null;
		int[] levelNrTextPixelPos = new int[2];
		int Tens = currLevel / 10;
		int Units = currLevel % 10;
		// The GUIText's viewport position times the camera's pixel size, plus its pixel offset,
		// gives screen pixels. y is flipped because GUI drawing counts from the top of the screen.
		levelNrTextPixelPos[0] = (int) (levelNrText.transform.position.x * gameCamera.pixelWidth + levelNrText.pixelOffset.x);
		levelNrTextPixelPos[1] = (int) ((1F - levelNrText.transform.position.y) * gameCamera.pixelHeight - levelNrText.pixelOffset.y);
		theLevelFontNr = ListOfLevelFontNumbers[Tens];
		Graphics.DrawTexture(new Rect(levelNrTextPixelPos[0], levelNrTextPixelPos[1], theLevelFontNr.width, theLevelFontNr.height), theLevelFontNr);
		levelNrTextPixelPos[0] = levelNrTextPixelPos[0] + theLevelFontNr.width;
		theLevelFontNr = ListOfLevelFontNumbers[Units];
		Graphics.DrawTexture(new Rect(levelNrTextPixelPos[0], levelNrTextPixelPos[1], theLevelFontNr.width, theLevelFontNr.height), theLevelFontNr);
	}

	/// <summary>
	/// Reads player 1's stats from PlayerPrefs, caps them (levels at 5, lives, stars and counts at
	/// 9), and writes each to its display object. Start and the Back button both call it, and it
	/// overwrites any unsaved purchases.
	/// </summary>
	public virtual void  LoadPlayer1Prefs()
	{
		GUITexture weaponFacilities = null;
		// A missing key reads as 0.
		p1_lives = Mathf.Min(9, PlayerPrefs.GetInt("player1_lives"));
		GUIText p1_number_spares = (GUIText) GameObject.Find("pl1_nos_lives").GetComponent(typeof(GUIText));
		p1_number_spares.text = p1_lives.ToString();
		p1_stars = Mathf.Min(9, PlayerPrefs.GetInt("player1_stars"));
		GUIText p1_number_stars = (GUIText) GameObject.Find("pl1_nos_stars").GetComponent(typeof(GUIText));
		p1_number_stars.text = p1_stars.ToString();
		p1_gun_rot_level = Mathf.Min(5, PlayerPrefs.GetInt("player1_gun_rotation_level"));
		weaponFacilities = (GUITexture) GameObject.Find("pl1_gun_rot_level").GetComponent(typeof(GUITexture));
		weaponFacilities.texture = bars[p1_gun_rot_level] as Texture;
		p1_tank_spd = Mathf.Min(5, PlayerPrefs.GetInt("player1_tank_speed_level"));
		weaponFacilities = (GUITexture) GameObject.Find("pl1_tank_spd_level").GetComponent(typeof(GUITexture));
		weaponFacilities.texture = bars[p1_tank_spd] as Texture;
		p1_shot_rng_level = Mathf.Min(5, PlayerPrefs.GetInt("player1_shot_range_level"));
		weaponFacilities = (GUITexture) GameObject.Find("pl1_inc_shot_rng_level").GetComponent(typeof(GUITexture));
		weaponFacilities.texture = bars[p1_shot_rng_level] as Texture;
		p1_nos_force_shlds = Mathf.Min(9, PlayerPrefs.GetInt("player1_nos_force_fields"));
		GUIText p1_number_of_force_fields = (GUIText) GameObject.Find("pl1_nos_shields").GetComponent(typeof(GUIText));
		p1_number_of_force_fields.text = p1_nos_force_shlds.ToString();
		p1_shot_pwr_level = Mathf.Min(5, PlayerPrefs.GetInt("player1_shot_power_level"));
		weaponFacilities = (GUITexture) GameObject.Find("pl1_inc_shot_power_level").GetComponent(typeof(GUITexture));
		weaponFacilities.texture = bars[p1_shot_pwr_level] as Texture;
		p1_nos_smart_bmbs = Mathf.Min(9, PlayerPrefs.GetInt("player1_nos_smart_bombs"));
		GUIText p1_number_of_smart_bombs = (GUIText) GameObject.Find("pl1_nos_smarts").GetComponent(typeof(GUIText));
		p1_number_of_smart_bombs.text = p1_nos_smart_bmbs.ToString();
		p1_nos_cannon_bmbs = Mathf.Min(9, PlayerPrefs.GetInt("player1_nos_cannon_bombs"));
		GUIText p1_number_of_cannon_bombs = (GUIText) GameObject.Find("pl1_nos_cannons").GetComponent(typeof(GUIText));
		p1_number_of_cannon_bombs.text = p1_nos_cannon_bmbs.ToString();
	}

	/// <summary>
	/// Does the same as LoadPlayer1Prefs, using player 2's keys and display objects.
	/// </summary>
	public virtual void  LoadPlayer2Prefs()
	{
		GUITexture weaponFacilities = null;
		p2_lives = Mathf.Min(9, PlayerPrefs.GetInt("player2_lives"));
		GUIText p2_number_spares = (GUIText) GameObject.Find("pl2_nos_lives").GetComponent(typeof(GUIText));
		p2_number_spares.text = p2_lives.ToString();
		p2_stars = Mathf.Min(9, PlayerPrefs.GetInt("player2_stars"));
		GUIText p2_number_stars = (GUIText) GameObject.Find("pl2_nos_stars").GetComponent(typeof(GUIText));
		p2_number_stars.text = p2_stars.ToString();
		p2_gun_rot_level = Mathf.Min(5, PlayerPrefs.GetInt("player2_gun_rotation_level"));
		weaponFacilities = (GUITexture) GameObject.Find("pl2_gun_rot_level").GetComponent(typeof(GUITexture));
		weaponFacilities.texture = bars[p2_gun_rot_level] as Texture;
		p2_tank_spd = Mathf.Min(5, PlayerPrefs.GetInt("player2_tank_speed_level"));
		weaponFacilities = (GUITexture) GameObject.Find("pl2_tank_spd_level").GetComponent(typeof(GUITexture));
		weaponFacilities.texture = bars[p2_tank_spd] as Texture;
		p2_shot_rng_level = Mathf.Min(5, PlayerPrefs.GetInt("player2_shot_range_level"));
		weaponFacilities = (GUITexture) GameObject.Find("pl2_inc_shot_rng_level").GetComponent(typeof(GUITexture));
		weaponFacilities.texture = bars[p2_shot_rng_level] as Texture;
		p2_nos_force_shlds = Mathf.Min(9, PlayerPrefs.GetInt("player2_nos_force_fields"));
		GUIText p2_number_of_force_fields = (GUIText) GameObject.Find("pl2_nos_shields").GetComponent(typeof(GUIText));
		p2_number_of_force_fields.text = p2_nos_force_shlds.ToString();
		p2_shot_pwr_level = Mathf.Min(5, PlayerPrefs.GetInt("player2_shot_power_level"));
		weaponFacilities = (GUITexture) GameObject.Find("pl2_inc_shot_power_level").GetComponent(typeof(GUITexture));
		weaponFacilities.texture = bars[p2_shot_pwr_level] as Texture;
		p2_nos_smart_bmbs = Mathf.Min(9, PlayerPrefs.GetInt("player2_nos_smart_bombs"));
		GUIText p2_number_of_smart_bombs = (GUIText) GameObject.Find("pl2_nos_smarts").GetComponent(typeof(GUIText));
		p2_number_of_smart_bombs.text = p2_nos_smart_bmbs.ToString();
		p2_nos_cannon_bmbs = Mathf.Min(9, PlayerPrefs.GetInt("player2_nos_cannon_bombs"));
		GUIText p2_number_of_cannon_bombs = (GUIText) GameObject.Find("pl2_nos_cannons").GetComponent(typeof(GUIText));
		p2_number_of_cannon_bombs.text = p2_nos_cannon_bmbs.ToString();
	}

	/// <summary>
	/// Writes stats only for active players, under the same keys the load methods read. An inactive
	/// player's stored values are left unchanged.
	/// </summary>
	public virtual void  SavePlayerDefs()
	{
		if (player1ActiveCopy == true)
		{
			PlayerPrefs.SetInt("player1_lives", p1_lives);
			PlayerPrefs.SetInt("player1_stars", p1_stars);
			PlayerPrefs.SetInt("player1_gun_rotation_level", p1_gun_rot_level);
			PlayerPrefs.SetInt("player1_tank_speed_level", p1_tank_spd);
			PlayerPrefs.SetInt("player1_shot_range_level", p1_shot_rng_level);
			PlayerPrefs.SetInt("player1_nos_force_fields", p1_nos_force_shlds);
			PlayerPrefs.SetInt("player1_shot_power_level", p1_shot_pwr_level);
			PlayerPrefs.SetInt("player1_nos_smart_bombs", p1_nos_smart_bmbs);
			PlayerPrefs.SetInt("player1_nos_cannon_bombs", p1_nos_cannon_bmbs);
		}
		if (player2ActiveCopy == true)
		{
			PlayerPrefs.SetInt("player2_lives", p2_lives);
			PlayerPrefs.SetInt("player2_stars", p2_stars);
			PlayerPrefs.SetInt("player2_gun_rotation_level", p2_gun_rot_level);
			PlayerPrefs.SetInt("player2_tank_speed_level", p2_tank_spd);
			PlayerPrefs.SetInt("player2_shot_range_level", p2_shot_rng_level);
			PlayerPrefs.SetInt("player2_nos_force_fields", p2_nos_force_shlds);
			PlayerPrefs.SetInt("player2_shot_power_level", p2_shot_pwr_level);
			PlayerPrefs.SetInt("player2_nos_smart_bombs", p2_nos_smart_bmbs);
			PlayerPrefs.SetInt("player2_nos_cannon_bombs", p2_nos_cannon_bmbs);
		}
	}

	/// <summary>
	/// The sound on this object plays, then after 1 s the loading message plays, then after 2 more
	/// seconds the "PlGen" scene loads.
	/// </summary>
	public virtual IEnumerator ProceedWithLevelLoad()
	{
		string levelName = null;
		// The waits run even with sound effects off, so the scene always changes about 3 s after
		// Start.
		if (sfxIsOn)
		{
			gameObject.audio.volume = sfxVolume;
			gameObject.audio.Play();
		}
		yield return new WaitForSeconds(1);
		if (sfxIsOn)
		{
			gameObject.audio.volume = sfxVolume;
			gameObject.audio.PlayOneShot(loadingNextLevelMsg);
		}
		yield return new WaitForSeconds(2);
		levelName = "PlGen";
		Application.LoadLevel(levelName);
	}

	/// <summary>
	/// A stored 0 for music_on or sfx_on means on, the reverse of the player active flags. A stored
	/// volume of 0, or a missing key, becomes 1 for music and 5 for effects.
	/// </summary>
	public virtual void  LoadAudioSettings()
	{
		int i = PlayerPrefs.GetInt("music_on");
		if (i == 0)
			musicIsOn = true;
		else
			musicIsOn = false;
		musicVolume = PlayerPrefs.GetInt("music_volume");
		if (musicVolume == 0)
			musicVolume = 1;
		int j = PlayerPrefs.GetInt("sfx_on");
		if (j == 0)
			sfxIsOn = true;
		else
			sfxIsOn = false;
		sfxVolume = PlayerPrefs.GetInt("sfx_volume");
		if (sfxVolume == 0)
			sfxVolume = 5;
	}

	public virtual void  Main()
	{
	}

	public Texture bar_0;
	public Texture bar_1;
	public Texture bar_2;
	public Texture bar_3;
	public Texture bar_4;
	public Texture bar_5;
	public AudioClip reset_sound;
	public AudioClip loadingNextLevelMsg;
	/// <summary>
	/// Holds bar_0 to bar_5 in that order; it is filled in Start.
	/// </summary>
	private Array bars;
	private float controllerDeadZone;
	private int nosMenuEntries;
	private int pl1_menuIndex;
	private bool pl1_wait_for_button;
	private int pl2_menuIndex;
	private bool pl2_wait_for_button;
	/// <summary>
	/// Time of each player's last cursor step, compared against menuNavInterval so a held stick
	/// does not scroll every frame.
	/// </summary>
	private float p1MenuNavLast;
	private float p2MenuNavLast;
	private float menuNavInterval;
	private int currLevel;
	/// <summary>
	/// Copies of the player1_active and player2_active flags. They decide whose input Update reads
	/// and whose stats are loaded and saved.
	/// </summary>
	public bool player1ActiveCopy;
	public bool player2ActiveCopy;
	private int p1_lives;
	/// <summary>
	/// Stars are the currency spent in the shop, capped at 9 when loaded.
	/// </summary>
	public int p1_stars;
	private int p1_gun_rot_level;
	private int p1_tank_spd;
	private int p1_shot_rng_level;
	private int p1_nos_force_shlds;
	private int p1_shot_pwr_level;
	private int p1_nos_smart_bmbs;
	private int p1_nos_cannon_bmbs;
	private int p2_lives;
	public int p2_stars;
	private int p2_gun_rot_level;
	private int p2_tank_spd;
	private int p2_shot_rng_level;
	private int p2_nos_force_shlds;
	private int p2_shot_pwr_level;
	private int p2_nos_smart_bmbs;
	private int p2_nos_cannon_bmbs;
	/// <summary>
	/// Set by the first Start press; this class never clears it.
	/// </summary>
	private bool levelIsLoading;
	/// <summary>
	/// Indexed by digit, 0 to 9, in DrawLevelNumber.
	/// </summary>
	public Texture[] ListOfLevelFontNumbers;
	private Camera gameCamera;
	private GUIText levelNrText;
	private bool musicIsOn;
	private int musicVolume;
	private bool sfxIsOn;
	private int sfxVolume;
}
