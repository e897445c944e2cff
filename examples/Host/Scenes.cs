// The scenes the game loads, built for the stand-in engine: the objects the scripts look up by
// name or tag, the scripts' own objects, blank placeholder art and sound named after the field
// they fill, and small prefabs with the scripts the code fetches from them. No level design.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// Every object made through New, in the order made. Build empties it first and switches each
	/// one on at the end. Objects from Child, Instantiate and StandIn.Prefab are never added, so
	/// Build does not switch them on.
	/// </summary>
	static readonly List<GameObject> created = new List<GameObject>();

	/// <summary>
	/// Maps a level name to the builder for its scene. A name not listed throws ArgumentException
	/// after the list is emptied and before any object is made. GameOverScreen and GameEndScreen
	/// share one builder, and the screen object takes the level name, so its sound is
	/// GameOverScreen_sound or GameEndScreen_sound.
	/// </summary>
	public static void Build(string level)
	{
		// Objects from an earlier Build leave the list, so only this scene's objects are switched
		// on below.
		created.Clear();
		switch (level)
		{
			case "GameStartScreen": StartScreen(); break;
			case "GameTitleScreen": TitleScreen(); break;
			case "GameSetupControls": SetupControls(); break;
			case "GameControlsHelpScreen": Screen<HandleControlsHelpScreenUI>("ControlsHelp"); break;
			case "GameSettings": Settings(); break;
			case "GameCredits": Credits(); break;
			case "GameUpgradeShop": UpgradeShop(); break;
			case "GameOverScreen":
			case "GameEndScreen": Screen<HandleEndGameScreenUI>(level); break;
			// The hand-built level places the blue key itself; PlGen hands the key, with the other
			// pieces, to PLGen_Script.
			case "FullGameLevel1": Level(false); break;
			case "PlGen": Level(true); break;
			default: throw new ArgumentException("no scene " + level);
		}
		// Objects wake in the order they were made, as each is switched on.
		foreach (GameObject go in created) go.active = true;
	}

	static void StartScreen()
	{
		// Both scripts sit on the one screen object and are switched on with it.
		GameObject go = Screen<HandleStartScreenUI>("StartScreen");
		Add<HandleGameGuidAtStart>(go);
	}

	static void TitleScreen()
	{
		// The screen is made before the button textures, so Build switches it on first. Add has
		// already filled its texture fields with blank textures, and each button then shows the
		// one in the matching _off field.
		GameObject go = Screen<HandleTitleScreenUI>("TitleScreen");
		var ui = go.GetComponent<HandleTitleScreenUI>();
		GuiTex("start_new_game_texture").texture = ui.start_new_game_texture_off;
		GuiTex("continue_last_game_texture").texture = ui.continue_game_texture_off;
		GuiTex("controls_info_texture").texture = ui.controls_info_texture_off;
		GuiTex("settings_texture").texture = ui.settings_texture_off;
		GuiTex("credits_info_texture").texture = ui.credits_info_texture_off;
		GuiTex("quit_game_texture").texture = ui.quit_game_texture_off;
		// The name-entry script gets an object of its own, made last and so switched on last.
		Add<HandleUsernameInput>(New("UsernameInput"));
	}

	static void SetupControls()
	{
		Camera("Main Camera");
		// GuiText stores x and y in the object's position, which a GUIText reads as screen
		// fractions, so this text sits mid-screen, four fifths of the way up.
		GuiText("levelText", 0.5f, 0.8f);
		GuiTex("pressStart_texture");
		// The join textures are made before the screen, so Build switches them on first; they take
		// their textures from the screen's fields once Add has filled them.
		GUITexture join1 = GuiTex("player1_join_texture"), join2 = GuiTex("player2_join_texture");
		GameObject go = Screen<HandleSetupControlsScreenUI>("SetupControls");
		var ui = go.GetComponent<HandleSetupControlsScreenUI>();
		// Gives level_digit_0 to level_digit_9, so index i holds digit i.
		ui.ListOfLevelFontNumbers = Digits("level_digit_", 10);
		join1.texture = ui.player1JoinTexture;
		join2.texture = ui.player2JoinTexture;
		Add<HandleGamePlaythroughGuid>(go);
	}

	static void Settings()
	{
		foreach (string name in new[] { "graphicsSettings", "musicOnOff", "musicVolumeBar", "music_volume_cursor", "sfxOnOff", "sfxVolumeBar", "sfx_volume_cursor" })
			GuiTex(name);
		GameObject go = Screen<HandleSettingsScreenUI>("Settings");
		var ui = go.GetComponent<HandleSettingsScreenUI>();
		// Gives six bar textures, volume_bar_0 to volume_bar_5.
		ui.listOfBars = Digits("volume_bar_", 6);
		// The order fixes each texture's index: off 0, off selected 1, on 2, on selected 3.
		ui.listOfMusicButtons = Named("music_off", "music_off_sel", "music_on", "music_on_sel");
		ui.listOfSfxButtons = Named("sfx_off", "sfx_off_sel", "sfx_on", "sfx_on_sel");
		ui.listOfGfxButtons = Named("graphics", "graphics_sel");
		Add<GraphicsSettingsScript>(go)._windowTitle = "Graphics Settings";
	}

	static void Credits()
	{
		// The camera carries the credits music, a blank one-second clip named credits_music.
		Camera("Main Camera").AddComponent<AudioSource>().clip = Clip("credits_music");
		GameObject roll = New("credits_roll");
		// The roll's only clip, credits_roll, is twenty seconds long.
		Clips(roll.AddComponent<Animation>(), "credits_roll", 20);
		Add<play_credits_roll>(roll);
		Screen<HandleCreditsScreenUI>("Credits");
	}

	static void UpgradeShop()
	{
		Camera("Main Camera");
		GuiText("levelText", 0.5f, 0.9f);
		// Each player gets the same objects under a pl1_ or pl2_ prefix, for example
		// pl2_tank_spd_level.
		foreach (string p in new[] { "pl1_", "pl2_" })
		{
			GuiTex(p + "shop_cursor");
			foreach (string bar in new[] { "gun_rot_level", "tank_spd_level", "inc_shot_rng_level", "inc_shot_power_level" }) GuiTex(p + bar);
			// All five counts of one player share a spot: x 0.3 for player 1, 0.7 for player 2, y
			// 0.5, so pl2_nos_stars sits at (0.7, 0.5).
			foreach (string count in new[] { "nos_lives", "nos_stars", "nos_shields", "nos_smarts", "nos_cannons" }) GuiText(p + count, p == "pl1_" ? 0.3f : 0.7f, 0.5f);
		}
		GameObject go = Screen<HandleUpgradeShopScreenUI>("UpgradeShop");
		go.GetComponent<HandleUpgradeShopScreenUI>().ListOfLevelFontNumbers = Digits("level_digit_", 10);
	}

	static void Level(bool generated)
	{
		// PlGen gives the generator five prefabs, the last being the blue key, and the square from
		// -8 to 8 on both axes.
		if (generated)
		{
			var plg = Add<PLGen_Script>(New("pfPLG_GameObject"));
			plg.pieces = new[] { Pickup("pickup_star"), Pickup("pickup_battery"), Mine(), EnemyTank(), Pickup("blueLevelEndKey") };
			plg.area.min = new Vector2(-8, -8);
			plg.area.max = new Vector2(8, 8);
		}
		// Two cameras are made; only Main Camera gets the follow script.
		Camera("pfGameCamera");
		Add<ControlCameraFollowing>(Camera("Main Camera"));
		foreach (string name in new[] { "icon_blue_key", "press_start_to_join_tex", "player1Battery", "player1Star", "player2Battery", "player2Star",
			"level_tex", "well_done_level_complete", "P1_texture", "P2_texture", "P1_Balken_3_Score", "P1_balken_2", "P2_Balken_3_Score", "P2_balken_2",
			"PLevel_balken", "mapFrame", "overheadMapGuiTexture", "icon_blue_shield", "icon_pl1_cannon_bomb", "icon_pl1_smart_bomb", "icon_red_shield",
			"icon_pl2_cannon_bomb", "icon_pl2_smart_bomb", "p1_lives_icons", "p2_lives_icons", "pause_tex", "pause_pl1ActiveTexture", "pause_pl2ActiveTexture",
			"pause_continueGameTexture", "pause_musicOnOffTexture", "pause_sfxOnOffTexture", "pause_QuitToTitleTexture" })
			GuiTex(name);
		// These four messages exist from the start but are hidden.
		foreach (string name in new[] { "bonus_lost_tex", "bonus_collected_tex", "entering_base_tex", "exiting_base_tex" })
			GuiTex(name).enabled = false;
		// y drops by 0.05 before each use, so the first text, LevelNr, sits at 0.9 and the
		// sixteenth, OrigCounterText, at about 0.15. A name holding a 2 goes to x 0.8 and any
		// other to x 0.1, so player2ScoreText, ninth, lands at (0.8, 0.5).
		float y = 0.95f;
		foreach (string name in new[] { "LevelNr", "player1ScoreText", "player1EnergyText", "player1StarText", "player1ShieldText", "pl1_nos_smarts", "pl1_nos_cannons",
			"player1BonusScoreText", "player2ScoreText", "player2EnergyText", "player2StarText", "player2ShieldText", "pl2_nos_smarts", "pl2_nos_cannons",
			"player2BonusScoreText", "OrigCounterText" })
			// OrigCounterText only anchors the countdown digits, which HandleBaseGrabUI draws while it is hidden.
			GuiText(name, name.Contains("2") ? 0.8f : 0.1f, y -= 0.05f).enabled = name != "OrigCounterText";

		// The base-grab display gets a GUIText, a sound named pfBaseGrabUI_sound and the digits
		// countdown_digit_0 to countdown_digit_9.
		GameObject grab = New("pfBaseGrabUI");
		grab.AddComponent<GUIText>();
		Add<HandleBaseGrabUI>(Audio(grab)).listOfCountdownFontNumbers = Digits("countdown_digit_", 10);

		// The spawn points lie on the x axis: player 1 at the origin, player 2 at x 3, and the pad
		// tagged spawnPad at x -3.
		New("pfPlayer1LevelSpawn").transform.position = new Vector3(0, 0, 0);
		New("pfPlayer2LevelSpawn").transform.position = new Vector3(3, 0, 0);
		New("spawnPad", "spawnPad").transform.position = new Vector3(-3, 0, 0);
		// The blue tank is player 1 and the red is player 2; both are tagged Player.
		Tank("pfBlueTank", 1);
		Tank("pfRedTank", 2);

		// The level's exit: the gate that the blue key opens, and the trigger that ends the level.
		Add<HandleGateOpening>(Audio(New("pfBlueLevelExit1"))).transform.position = new Vector3(0, 0, 12);
		// The gate model stands at the exit object's spot, z 12, and its Animation holds one clip,
		// Base Stack, two seconds long.
		GameObject gate = New("blueLevelExit2_m");
		gate.transform.position = new Vector3(0, 0, 12);
		Clips(gate.AddComponent<Animation>(), "Base Stack", 2);
		// A trigger of radius 1, tagged blue_level_end, one unit past the gate.
		Trigger(New("blue_level_end", "blue_level_end"), 1).transform.position = new Vector3(0, 0, 13);
		// Here the key prefab is made and one copy is placed at z 6, between the spawn points and
		// the gate. The copy is not in the created list.
		if (!generated) Instantiate(Pickup("blueLevelEndKey"), new Vector3(0, 0, 6));

		// GameDescriptor carries a sound named GameDescriptor_sound, the playthrough id script,
		// the descriptor and the pause screen.
		GameObject gd = Audio(New("GameDescriptor"));
		Add<HandleGamePlaythroughGuid2>(gd);
		var d = Add<HandleGameDescriptor>(gd);
		// Ordered from full to low: index 0 is battery_full and index 4 is battery_low_b.
		d.ListOfBatteryStateTextures = Named("battery_full", "battery_3_4", "battery_1_2", "battery_low_a", "battery_low_b");
		d.ListOfLevelFontNumbers = Digits("level_digit_", 10);
		// Ten digits plus one sign, so index 10 is score_plus; the battery digits likewise end
		// with battery_percent at index 10.
		d.ListOfScoreFontNumbers = Digits("score_digit_", 10, "score_plus");
		d.ListOfBatteryFontNumbers = Digits("battery_digit_", 10, "battery_percent");
		d.musicPieces = new[] { Clip("music_level_1"), Clip("music_level_2"), Clip("music_level_3"), Clip("music_level_4"), Clip("music_level_5") };
		// One burst prefab fills all three fields, so the shield, cannon-bomb and smart-bomb
		// bursts are the same object.
		d.shieldBurstSpawn = d.cannonBombBurstSpawn = d.smartBombBurstSpawn = Burst();
		d.smallExplosion = Explosion("smallExplosion");
		d.largeExplosion = Explosion("largeExplosion");
		d.score50Gobj = Plain("score50");
		d.score100Gobj = Plain("score100");
		d.score200Gobj = Plain("score200");
		d.score500Gobj = Plain("score500");
		d.gobjUfo = Audio(Plain("ufo"));
		d.gobjUfoBomb = Bullet("ufoBomb", "ufoBomb");
		// Both players share each bomb prefab.
		d.player1SmartBomb = d.player2SmartBomb = Bomb<HandleSmartBomb>("smartBomb");
		d.player1CannonBomb = d.player2CannonBomb = Bomb<HandleCannonBomb>("cannonBomb");
		Add<HandlePauseScreenUI>(gd);
	}

	/// <summary>A player's tank: body, turret with its tip, the low-energy symbol and a hit look.</summary>
	static GameObject Tank(string name, int playerID)
	{
		// Tagged Player, with a sound named after the tank, such as pfBlueTank_sound.
		GameObject tank = Audio(New(name, "Player"));
		tank.AddComponent<Rigidbody>().drag = 0.5f;
		tank.rigidbody.angularDrag = 1;
		// A solid sphere of radius 0.75, not a trigger.
		tank.AddComponent<SphereCollider>().radius = 0.75f;
		var physics = Add<ControlPlayerTankPhysics>(tank);
		physics.playerID = playerID;
		physics.bulletGobj = Bullet("bullet", "bullet");
		// The body shows from the start and body_hit is hidden; HandlePlayerBlink on each is told
		// which of the two it is.
		physics.tankBody = Blinking(Child(tank, "body", Vector3.zero), false);
		Blinking(Child(tank, "body_hit", Vector3.zero), true);
		physics.tankTurret = Blinking(Child(tank, "turret", new Vector3(0, 0.3f, 0)), false);
		// The tip sits 1.2 along the turret's own z axis, so it turns with the turret.
		physics.tankTurretTip = Child(physics.tankTurret, "turretTip", new Vector3(0, 0, 1.2f));
		physics.lowEnergySymbolAnchor = Child(tank, "lowEnergyAnchor", new Vector3(0, 1, 0));
		physics.lowEnergySymbol = Child(physics.lowEnergySymbolAnchor, "lowEnergySymbol", Vector3.zero);
		physics.lowEnergySymbol.AddComponent<Renderer>();
		return tank;
	}

	/// <summary>An enemy tank prefab with its turret, two gun tips and its bullet.</summary>
	public static GameObject EnemyTank()
	{
		GameObject tank = StandIn.Prefab("enemyTank");
		tank.tag = "enemyTank";
		tank.AddComponent<SphereCollider>();
		var enemy = Add<HandleEnemyTank>(tank);
		enemy.bulletGobj = Bullet("enemyBullet", "bullet");
		enemy.tankBody = Child(tank, "body", Vector3.zero);
		enemy.tankTurret = Child(tank, "turret", new Vector3(0, 0.3f, 0));
		// The gun tips sit 0.2 either side of the turret's origin and 0.8 behind it on its z axis.
		enemy.turretGunTip1 = Child(enemy.tankTurret, "gunTip1", new Vector3(-0.2f, 0, -0.8f));
		enemy.turretGunTip2 = Child(enemy.tankTurret, "gunTip2", new Vector3(0.2f, 0, -0.8f));
		// Turned 180 degrees about y, each tip faces the turret's -z: Euler(0, 180, 0) takes
		// forward (0, 0, 1) to (0, 0, -1).
		enemy.turretGunTip1.transform.rotation = enemy.turretGunTip2.transform.rotation = Quaternion.Euler(0, 180, 0);
		return tank;
	}

	/// <summary>
	/// The prefab name doubles as its tag; the prefab is a visible trigger of radius 0.5.
	/// </summary>
	public static GameObject Pickup(string tag)
	{
		GameObject go = StandIn.Prefab(tag);
		go.tag = tag;
		go.AddComponent<Renderer>();
		return Trigger(go, 0.5f);
	}

	public static GameObject Mine()
	{
		GameObject go = Trigger(StandIn.Prefab("mine"), 0.5f);
		Add<HandleMine>(go).mineExplosion = Explosion("mineExplosion");
		return go;
	}

	/// <summary>
	/// Name and tag can differ: the enemy bullet is named enemyBullet but tagged bullet, like the
	/// player's. Each call builds its own pair of explosion prefabs.
	/// </summary>
	public static GameObject Bullet(string name, string tag)
	{
		GameObject go = StandIn.Prefab(name);
		go.tag = tag;
		go.AddComponent<Renderer>();
		var bullet = Add<HandleBulletCollision>(go);
		bullet.barrierExplosion = Explosion("barrierExplosion");
		bullet.playerExplosion = Explosion("playerExplosion");
		return go;
	}

	static GameObject Bomb<T>(string tag) where T : Component
	{
		// A trigger of radius 0.3 with a rigidbody, tagged with its prefab name.
		GameObject go = Trigger(StandIn.Prefab(tag), 0.3f);
		go.tag = tag;
		go.AddComponent<Rigidbody>();
		go.AddComponent<Renderer>();
		Add<T>(go);
		// Add fills only texture and sound fields, so the two explosion fields are set here by
		// name through reflection. T needs public instance fields with these names, or GetField
		// returns null and SetValue throws NullReferenceException.
		foreach (string field in new[] { "playerExplosion", "barrierExplosion" })
			typeof(T).GetField(field).SetValue(go.GetComponent<T>(), Explosion(field));
		return go;
	}

	/// <summary>
	/// Each call makes a new prefab, so two explosions with the same name are still separate
	/// objects.
	/// </summary>
	public static GameObject Explosion(string name)
	{
		GameObject go = StandIn.Prefab(name);
		go.AddComponent<Renderer>();
		Add<HandleExplosionUVs>(go);
		Add<TimedObjectDestructor>(go);
		return go;
	}

	static GameObject Burst()
	{
		// A small trigger (with the body a trigger contact needs) that stays clear of the tank it leaves.
		GameObject go = Audio(Trigger(StandIn.Prefab("burst"), 0.2f));
		go.AddComponent<Rigidbody>();
		go.AddComponent<Renderer>();
		Add<BurstHandler>(go);
		return go;
	}

	/// <summary>
	/// Only a renderer; it is used for the score pop-ups and, with a sound added, for the UFO.
	/// </summary>
	static GameObject Plain(string name)
	{
		GameObject go = StandIn.Prefab(name);
		go.AddComponent<Renderer>();
		return go;
	}

	/// <summary>
	/// New, plus a sound named after the object (Settings gets Settings_sound), plus the screen
	/// script T.
	/// </summary>
	static GameObject Screen<T>(string name) where T : Component
	{
		GameObject go = Audio(New(name));
		Add<T>(go);
		return go;
	}

	static GameObject Instantiate(GameObject prefab, Vector3 position)
	{
		// The copy is placed with no rotation; Object.Instantiate returns Object, hence the cast.
		return (GameObject)UnityEngine.Object.Instantiate(prefab, position, Quaternion.identity);
	}

	/// <summary>
	/// Starts inactive and joins the created list, so Build switches it on only once the whole
	/// scene exists. A null tag leaves the object's tag as it is.
	/// </summary>
	static GameObject New(string name, string tag = null)
	{
		var go = new GameObject(name);
		go.active = false;
		if (tag != null) go.tag = tag;
		created.Add(go);
		return go;
	}

	/// <summary>
	/// Parented before its local position is set, so the offset is measured from the parent and the
	/// child moves with it. A child is neither made inactive nor listed in created.
	/// </summary>
	static GameObject Child(GameObject parent, string name, Vector3 localPosition)
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = localPosition;
		go.transform.localRotation = Quaternion.identity;
		return go;
	}

	/// <summary>
	/// The renderer is on for a normal part and off for a hit part.
	/// </summary>
	static GameObject Blinking(GameObject go, bool isHitGobj)
	{
		go.AddComponent<Renderer>().enabled = !isHitGobj;
		Add<HandlePlayerBlink>(go).isHitGobj = isHitGobj;
		return go;
	}

	/// <summary>
	/// Returns the same object, so calls nest, as in Audio(Trigger(...)).
	/// </summary>
	static GameObject Trigger(GameObject go, float radius)
	{
		var c = go.AddComponent<SphereCollider>();
		c.isTrigger = true;
		c.radius = radius;
		return go;
	}

	static GameObject Camera(string name)
	{
		GameObject go = New(name);
		go.AddComponent<Camera>();
		return go;
	}

	static GUITexture GuiTex(string name)
	{
		var t = New(name).AddComponent<GUITexture>();
		t.texture = Tex(name);
		return t;
	}

	static GUIText GuiText(string name, float x, float y)
	{
		GameObject go = New(name);
		go.transform.position = new Vector3(x, y, 0);
		return go.AddComponent<GUIText>();
	}

	/// <summary>
	/// The clip name comes from the object's name, so the object must be named first: pfBaseGrabUI
	/// gets pfBaseGrabUI_sound.
	/// </summary>
	static GameObject Audio(GameObject go)
	{
		go.AddComponent<AudioSource>().clip = Clip(go.name + "_sound");
		return go;
	}

	static void Clips(Animation animation, string name, float length)
	{
		animation.AddClip(new AnimationClip { name = name, length = length }, name);
	}

	/// <summary>Adds a script and fills its unassigned art and sound fields with placeholders named after the field.</summary>
	public static T Add<T>(GameObject go) where T : Component
	{
		var c = go.AddComponent<T>();
		// Only public instance fields are seen; private ones keep their values.
		foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			// Fields the script already set, in an initializer or its constructor, keep their
			// values.
			if (f.GetValue(c) != null) continue;
			// The type must match exactly: Texture2D fields and Texture[] arrays are left alone,
			// so the builders fill the arrays with Named and Digits.
			if (f.FieldType == typeof(Texture)) f.SetValue(c, Tex(f.Name));
			else if (f.FieldType == typeof(AudioClip)) f.SetValue(c, Clip(f.Name));
		}
		return c;
	}

	/// <summary>
	/// A 32 by 32 texture with the given name; asking for the same name twice gives two separate
	/// textures.
	/// </summary>
	static Texture Tex(string name) { return new Texture2D(32, 32) { name = name }; }

	// A blank clip a second long.
	static AudioClip Clip(string name) { return new AudioClip { name = name, length = 1 }; }

	/// <summary>
	/// One texture per name, in the order given.
	/// </summary>
	static Texture[] Named(params string[] names) { return Array.ConvertAll(names, Tex); }

	/// <summary>
	/// Textures are named prefix0 to prefix(count-1), so index i is digit i, and extra, if given,
	/// comes at index count: Digits("score_digit_", 10, "score_plus") gives 11 textures, with
	/// score_plus at 10.
	/// </summary>
	static Texture[] Digits(string prefix, int count, string extra = null)
	{
		var list = new List<Texture>();
		for (int i = 0; i < count; i++) list.Add(Tex(prefix + i));
		if (extra != null) list.Add(Tex(extra));
		return list.ToArray();
	}
}
