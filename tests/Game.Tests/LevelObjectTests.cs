/*
 * Exercises the level's pickups, key gate and exit, hints, mines, tesla field, bonus-base warps,
 * interior doors and flying saucer. Each test starts the level through LevelTests.PlayLevel,
 * builds or places objects, and then teleports the blue tank onto them. Trigger builds the sphere
 * triggers that handler components are attached to, and DriveOnto moves the tank there and runs
 * time so trigger events fire. Base builds a whole warp network that two tests share. Results are
 * read from the returned HandleGameDescriptor, from scene objects, and from the sounds, drawn
 * textures and loaded levels that StandIn records.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelObjectTests : GameTest
{
	static GameObject Blue { get { return GameObject.Find("pfBlueTank"); } }

	/// <summary>
	/// Velocity is cleared first so leftover motion cannot carry the tank off the target during the
	/// 0.1 s run that lets trigger callbacks fire.
	/// </summary>
	static void DriveOnto(Vector3 position)
	{
		Blue.rigidbody.velocity = Vector3.zero;
		Blue.transform.position = position;
		StandIn.Run(0.1f);
	}

	/// <summary>
	/// Builds a bare trigger sphere and leaves attaching the handler to the caller; only callers
	/// whose handler reacts by tag, such as the hint or the saucer switch, pass a tag.
	/// </summary>
	static GameObject Trigger(string name, Vector3 position, float radius, string tag = "Untagged")
	{
		var go = new GameObject(name) { tag = tag };
		go.transform.position = position;
		var c = go.AddComponent<SphereCollider>();
		c.isTrigger = true;
		c.radius = radius;
		return go;
	}

	[Fact]
	public void PickupsAddStarsEnergyLivesAndBonusAndAreUsedUp()
	{
		HandleGameDescriptor d = LevelTests.PlayLevel();
		GameObject star = Place(Scenes.Pickup("pickup_star"), new Vector3(5, 0, 0));
		GameObject battery = Place(Scenes.Pickup("pickup_battery"), new Vector3(10, 0, 0));
		GameObject life = Place(Scenes.Pickup("pickup_1up"), new Vector3(15, 0, 0));
		GameObject pod = Place(Scenes.Pickup("pickup_datapod"), new Vector3(20, 0, 0));
		GameObject barrier = Place(Scenes.Pickup("barrier"), new Vector3(25, 0, 0));
		// These starting values make each pickup's effect visible: one star gives 9, the battery
		// brings 90 up to 100, and the 1up takes the 3 lives PlayLevel saves to 4.
		d.player1Stars = 8;
		d.player1Energy = 90;
		DriveOnto(star.transform.position);
		DriveOnto(battery.transform.position);
		DriveOnto(life.transform.position);
		DriveOnto(pod.transform.position);
		DriveOnto(barrier.transform.position);
		Assert.Equal(9, d.player1Stars);
		Assert.Equal(100f, d.player1Energy);
		Assert.Equal(4, d.player1Lives);
		Assert.Equal(250, d.player1BonusScore);
		// A destroyed Unity object converts to false, so this checks that all four pickups were
		// used up while the barrier survived.
		Assert.False(star || battery || life || pod);
		Assert.True(barrier);
		// With the count already at 9, a further star leaves it at 9, yet its pickup sound is
		// still recorded.
		Place(Scenes.Pickup("pickup_star"), new Vector3(5, 0, 5));
		d.player1Energy = 50;
		DriveOnto(new Vector3(5, 0, 5));
		Assert.Equal(9, d.player1Stars);
		Assert.Contains("starPickupSoundEffect@1", StandIn.Sounds);
	}

	[Fact]
	public void TheBlueKeyOpensTheGateAndTheExitEndsTheLevel()
	{
		HandleGameDescriptor d = LevelTests.PlayLevel();
		Assert.False(Find<GUITexture>("icon_blue_key").enabled);
		DriveOnto(new Vector3(0, 0, 6));
		Assert.True(d.blueKeyCollected);
		Assert.True(Find<GUITexture>("icon_blue_key").enabled);
		Assert.True(Find<Animation>("blueLevelExit2_m").IsPlaying("Base Stack"));
		Assert.Contains("gateOpeningSoundEffect@1", StandIn.Sounds);
		// This star count is what gets saved to player1_stars at the exit, while current_level
		// advances from 1 to 2.
		d.player1Stars = 4;
		DriveOnto(new Vector3(0, 0, 13));
		Assert.True(Find<GUITexture>("well_done_level_complete").enabled);
		Assert.Equal(2, PlayerPrefs.GetInt("current_level"));
		Assert.Equal(4, PlayerPrefs.GetInt("player1_stars"));
		// The upgrade shop loads between 4.7 s and 5 s after the tank reaches the exit.
		StandIn.Run(4.7f);
		Assert.Equal("FullGameLevel1", Application.loadedLevelName);
		StandIn.Run(0.3f);
		Assert.Equal("GameUpgradeShop", Application.loadedLevelName);
	}

	[Fact]
	public void WithoutTheKeyTheExitOnlyGivesAHint()
	{
		LevelTests.PlayLevel();
		DriveOnto(new Vector3(0, 0, 13));
		StandIn.Run(6);
		Assert.Contains("you need to get the blue key to end level.", StandIn.Logged);
		Assert.False(Find<GUITexture>("well_done_level_complete").enabled);
		Assert.Equal("FullGameLevel1", Application.loadedLevelName);
	}

	[Fact]
	public void AfterTheLastLevelTheGameEndsAndProgressIsReset()
	{
		// The key is handed over directly so the exit is open; after the last level, the end
		// screen loads with the level and lives reset.
		LevelTests.PlayLevel(level: 5, scene: "PlGen");
		Find<HandleGameDescriptor>("GameDescriptor").HandleBlueKeyPickup();
		DriveOnto(new Vector3(0, 0, 13));
		StandIn.Run(5.1f);
		Assert.Equal("GameEndScreen", Application.loadedLevelName);
		Assert.Equal(1, PlayerPrefs.GetInt("current_level"));
		Assert.Equal(3, PlayerPrefs.GetInt("player1_lives"));
	}

	[Fact]
	public void AHintScoresHidesShowsItsImageBesidePlayerOneAndGoes()
	{
		HandleGameDescriptor d = LevelTests.PlayLevel();
		// The handler needs the hint tag and a Renderer, and the extra frame lets
		// HandleQuestionMark start before the tank arrives.
		GameObject hint = Trigger("hint", new Vector3(5, 0, 5), 0.5f, "hint");
		hint.AddComponent<Renderer>();
		Scenes.Add<HandleQuestionMark>(hint);
		StandIn.Frame();
		DriveOnto(new Vector3(5, 0, 5));
		Assert.Equal(25, d.player1Score);
		Assert.False(hint.renderer.enabled);
		Assert.False(hint.collider.enabled);
		var drawn = StandIn.DrawnTextures.Single(t => t.Key == "image");
		// The expected x works out as 1920 / 2 - 16 - 32 - 16 = 896.
		Assert.Equal(1920 / 2 - 16 - 32 - 16, drawn.Value.x);
		// The hint still exists after 4 s paused and is gone 3.1 s after play resumes, so only
		// unpaused time counts toward its removal.
		Tap("Return");
		StandIn.Run(4);
		Assert.True(hint);
		d.isGamePaused = false;
		StandIn.Run(3.1f);
		Assert.False(hint);
	}

	[Fact]
	public void AMineHitsATankThatEntersAndAnythingDestroysIt()
	{
		HandleGameDescriptor d = LevelTests.PlayLevel();
		StandIn.Run(5.1f);
		GameObject mine = Place(Scenes.Mine(), new Vector3(5, 0, 5));
		float energy = d.player1Energy;
		DriveOnto(new Vector3(5, 0, 5));
		Assert.False(mine);
		Assert.NotNull(GameObject.Find("mineExplosion(Clone)"));
		// A range is used because the 0.1 s run also includes the ordinary energy drain.
		Assert.InRange(energy - d.player1Energy, 26.09f, 26.2f);
		// A plain rigidbody rock also sets off a mine; within 1.1 s that mine is gone and no
		// mineExplosion clone remains.
		GameObject other = Place(Scenes.Mine(), new Vector3(-5, 0, -5));
		var rock = new GameObject("rock");
		rock.AddComponent<SphereCollider>();
		rock.AddComponent<Rigidbody>();
		rock.transform.position = new Vector3(-5, 0, -5);
		StandIn.Run(1.1f);
		Assert.False(other);
		Assert.Null(GameObject.Find("mineExplosion(Clone)"));
	}

	[Fact]
	public void TheTeslaComplexRestsThenEmitsAndDrainsTanksInside()
	{
		HandleGameDescriptor d = LevelTests.PlayLevel();
		StandIn.Run(5.1f);
		// The 2-unit radius puts the tank at (5, 0, 6) inside the complex.
		GameObject tesla = Trigger("tesla", new Vector3(5, 0, 5), 2);
		tesla.AddComponent<AudioSource>().clip = new AudioClip { name = "tesla" };
		var field = new GameObject("field");
		field.AddComponent<Renderer>();
		field.transform.parent = tesla.transform;
		tesla.AddComponent<HandleTeslaComplex>().gobjField = field;
		DriveOnto(new Vector3(5, 0, 6));
		float energy = d.player1Energy;
		// The lower terms, 1.8–2.1 and 2.5–2.6, match the steady drain of about 0.5 per second
		// over 3.8 s and 5.1 s seen in EnergyHoldsForTwoSecondsThenDrains; the extra 9.2–9.6 is
		// what the field takes while shown, which starts after 3.8 s and ends before 5.1 s.
		StandIn.Run(3.8f);
		Assert.False(field.renderer.enabled);
		Assert.InRange(energy - d.player1Energy, 1.8f, 2.1f);
		StandIn.Run(0.3f);
		Assert.True(field.renderer.enabled);
		StandIn.Run(1);
		Assert.False(field.renderer.enabled);
		Assert.InRange(energy - d.player1Energy, 2.5f + 9.2f, 2.6f + 9.6f);
	}

	/// <summary>
	/// Both warp-ins, at x = 10 and x = -10, lead inside to (50, 0, 50), and the warp-out at (50,
	/// 0, 55) returns player one to (10, 0, -5); the final frame lets the handlers start before a
	/// tank drives in.
	/// </summary>
	static (GameObject entry, GameObject sibling, GameObject exit) Base()
	{
		var baseRoot = new GameObject("base");
		baseRoot.AddComponent<HandleBaseType>();
		GameObject entry = Trigger("warpIn", new Vector3(10, 0, 0), 0.5f), sibling = Trigger("warpIn2", new Vector3(-10, 0, 0), 0.5f);
		foreach (GameObject warp in new[] { entry, sibling })
		{
			warp.transform.parent = baseRoot.transform;
			var w = warp.AddComponent<HandleWarpToBase>();
			w.player1WarpTarget = new GameObject("inside1");
			w.player1WarpTarget.transform.position = new Vector3(50, 0, 50);
			w.player2WarpTarget = new GameObject("inside2");
		}
		GameObject exit = Trigger("warpOut", new Vector3(50, 0, 55), 0.5f);
		var back = exit.AddComponent<HandleWarpReturn>();
		back.player1WarpReturn = new GameObject("outside1");
		back.player1WarpReturn.transform.position = new Vector3(10, 0, -5);
		back.player2WarpReturn = new GameObject("outside2");
		StandIn.Frame();
		return (entry, sibling, exit);
	}

	[Fact]
	public void TheBonusBaseWarpsInCountsDownAndKeepsTheBonusWithTimeLeft()
	{
		HandleGameDescriptor d = LevelTests.PlayLevel();
		var (entry, sibling, _) = Base();
		DriveOnto(new Vector3(10, 0, 0));
		// Entering through one warp disables the other entrance's collider, and the warp completes
		// within 2.5 s.
		Assert.False(sibling.collider.enabled);
		Assert.True(d.isWarping);
		Assert.True(Find<GUITexture>("entering_base_tex").enabled);
		StandIn.Run(2.5f);
		Assert.False(d.isWarping);
		Assert.Equal(new Vector3(50, 0, 50), Blue.transform.position);
		Place(Scenes.Pickup("pickup_datapod"), new Vector3(50, 0, 52));
		DriveOnto(new Vector3(50, 0, 52));
		StandIn.Run(4);
		Assert.Contains("countdown_digit_1", Drawn());
		Assert.Contains("countdown_digit_5", Drawn());
		StandIn.Run(5);
		Assert.Contains("countdownMsg@1", StandIn.Sounds);
		// Leaving before the countdown runs out turns the 250 data-pod bonus into score and places
		// the tank at the return point.
		DriveOnto(new Vector3(50, 0, 55));
		Assert.True(Find<GUITexture>("exiting_base_tex").enabled);
		StandIn.Run(2.6f);
		Assert.Equal(250, d.player1Score);
		Assert.Equal(new Vector3(10, 0, -5), Blue.transform.position);
	}

	[Fact]
	public void WhenTheCountdownRunsOutTheBonusIsLost()
	{
		HandleGameDescriptor d = LevelTests.PlayLevel();
		var (_, _, exit) = Base();
		DriveOnto(new Vector3(10, 0, 0));
		StandIn.Run(2.5f);
		d.HandleDataPodPickup(1);
		// The countdown runs out within 20.1 s, and the bonus-lost image then shows for about 3.5
		// s; exiting afterwards leaves both score and bonus at 0.
		StandIn.Run(20.1f);
		Assert.True(Find<GUITexture>("bonus_lost_tex").enabled);
		StandIn.Run(3.6f);
		Assert.False(Find<GUITexture>("bonus_lost_tex").enabled);
		DriveOnto(new Vector3(50, 0, 55));
		StandIn.Run(2.6f);
		Assert.Equal(0, d.player1Score);
		Assert.Equal(0, d.player1BonusScore);
		// A second base's countdown that runs out shows the bonus-lost image for its 3.5 s too.
		Base();
		DriveOnto(new Vector3(10, 0, 0));
		StandIn.Run(2.5f + 20.1f + 3);
		Assert.True(Find<GUITexture>("bonus_lost_tex").enabled);
		StandIn.Run(0.6f);
		Assert.False(Find<GUITexture>("bonus_lost_tex").enabled);
	}

	[Fact]
	public void ABaseDoorOpensAndClosesInACycleAfterItsOffsetAndHoldsWhilePaused()
	{
		HandleGameDescriptor d = LevelTests.PlayLevel();
		var door = new GameObject("door");
		var animation = door.AddComponent<Animation>();
		animation.AddClip(new AnimationClip { length = 1 }, "door_open");
		animation.AddClip(new AnimationClip { length = 1 }, "door_close");
		// With a 1 s offset the door opens between 0.9 s and 1.1 s, plays its 1 s clip, and starts
		// closing between 3.9 s and 4.2 s.
		door.AddComponent<HandleBaseInteriorDoor>().startTimeOffsetSecs = 1;
		StandIn.Run(0.9f);
		Assert.False(animation.isPlaying);
		StandIn.Run(0.2f);
		Assert.True(animation.IsPlaying("door_open"));
		StandIn.Run(2.8f);
		Assert.False(animation.isPlaying);
		StandIn.Run(0.3f);
		Assert.True(animation.IsPlaying("door_close"));
		StandIn.Run(1);
		// No further close plays during the 5 s pause, and the second open comes within 2.1 s of
		// resuming, so the cycle timer holds while paused.
		d.isGamePaused = true;
		StandIn.Run(5);
		Assert.Equal(1, StandIn.Sounds.Count(s => s == "animation door_close"));
		d.isGamePaused = false;
		StandIn.Run(2.1f);
		Assert.Equal(2, StandIn.Sounds.Count(s => s == "animation door_open"));
	}

	[Fact]
	public void AFlyingSaucerFliesOverThePlayerBombsItAndFloatsOff()
	{
		HandleGameDescriptor d = LevelTests.PlayLevel();
		StandIn.Run(5.1f);
		// The ufoLauncherSwitch tag makes this trigger launch the saucer; the switch is destroyed
		// and the saucer appears at height 2.5.
		GameObject switchObject = Trigger("ufoSwitch", new Vector3(3, 0, 0), 0.5f, "ufoLauncherSwitch");
		DriveOnto(new Vector3(3, 0, 0));
		GameObject ufo = GameObject.Find("ufo(Clone)");
		Assert.False(switchObject);
		Assert.Equal(2.5f, ufo.transform.position.y);
		Trigger("ufoSwitch", new Vector3(-3, 0, 0), 0.5f, "ufoLauncherSwitch");
		// A second switch adds no second saucer while the first still exists.
		DriveOnto(new Vector3(-3, 0, 0));
		Assert.Single(StandIn.Objects, go => go.name == "ufo(Clone)");
		// With the tank under its path, the saucer comes within 2 units overhead and takes more
		// than 15 energy within 6 s, then leaves within the next 10 s.
		Blue.transform.position = new Vector3(3, 0, 0);
		float energy = d.player1Energy;
		StandIn.Run(6);
		Assert.InRange(Vector3.Distance(ufo.transform.position, new Vector3(3, 2.5f, 0)), 0, 2);
		Assert.True(d.player1Energy < energy - 15);
		StandIn.Run(10);
		Assert.False(ufo);
	}
}
