/*
 * Covers a level's start-up state, energy drain, death and respawn, the pause menu, player two
 * joining, score popups and camera tracking. PlayLevel is the shared entry point, and the object
 * tests reuse it too. It writes the progress the join screen would save into PlayerPrefs, plays
 * the scene, and returns the HandleGameDescriptor that holds the players' live counters. Tests
 * then advance time through StandIn, tap keys, and compare the descriptor, scene objects and saved
 * prefs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
	/// <summary>Saves the progress the join screen leaves behind, then plays the level scene.</summary>
	internal static HandleGameDescriptor PlayLevel(int level = 1, bool player2 = false, string scene = "FullGameLevel1")
	{
		// Every run starts from the level and lives written here, so tests that need other values
		// pass arguments or change the descriptor after loading.
		PlayerPrefs.SetInt("current_level", level);
		PlayerPrefs.SetInt("player1_active", 1);
		PlayerPrefs.SetInt("player1_lives", 3);
		PlayerPrefs.SetInt("player2_active", player2 ? 1 : 0);
		PlayerPrefs.SetInt("player2_lives", 3);
		Play(scene);
		return Find<HandleGameDescriptor>("GameDescriptor");
	}

	[Fact]
	public void TheLevelStartsWithTheSavedDataOnTheSpawnAndDrawsTheHud()
	{
		PlayerPrefs.SetInt("player1_score", 1234);
		PlayerPrefs.SetInt("player1_stars", 2);
		PlayerPrefs.SetInt("player1_nos_force_fields", 1);
		PlayerPrefs.SetInt("player1_nos_smart_bombs", 12);
		PlayerPrefs.SetInt("player1_lives", 10);
		PlayerPrefs.SetInt("current_level", 3);
		PlayerPrefs.SetInt("player1_active", 1);
		Play("FullGameLevel1");
		// The drawn order is level 03, score 1234 padded to five digits, then the battery digits
		// around the percent sign; 10 saved lives draw 9 life icons.
		string[] expected = { "level_digit_0", "level_digit_3", "score_digit_0", "score_digit_1", "score_digit_2", "score_digit_3", "score_digit_4",
			"battery_digit_1", "battery_digit_0", "battery_digit_0", "battery_percent", "battery_digit_2", "battery_digit_1", "battery_digit_9", "battery_digit_0" };
		Assert.Equal(expected.Concat(Enumerable.Repeat("playerLifeIcon", 9)), Drawn());
		Assert.Equal(GameObject.Find("pfPlayer1LevelSpawn").transform.position, GameObject.Find("pfBlueTank").transform.position);
		Assert.Null(GameObject.Find("pfRedTank"));
		Assert.Equal("music_level_3", Find<AudioSource>("GameDescriptor").clip.name);
		Assert.Contains("music_level_3@0.2", StandIn.Sounds);
		Assert.True(Find<GUITexture>("press_start_to_join_tex").enabled);
		Tap("1");
		GUIText text = Find<GUIText>("player2EnergyText");
		Rect percent = StandIn.DrawnTextures.Last(t => t.Key == "battery_percent").Value;
		// The percent sign must line up with player2EnergyText: the text's bottom-up viewport y is
		// turned into a top-down pixel row, and then its pixel offset and the texture's height are
		// subtracted.
		Assert.Equal((int)((1 - text.transform.position.y) * Screen.height - text.pixelOffset.y - percent.height), (int)percent.y);
	}

	[Fact]
	public void EnergyHoldsForTwoSecondsThenDrains()
	{
		HandleGameDescriptor d = PlayLevel();
		// Energy holds at 100 for the first 2 s and has lost about 1 by 4 s.
		StandIn.Run(1.9f);
		Assert.Equal(100f, d.player1Energy);
		StandIn.Run(2.1f);
		Assert.InRange(d.player1Energy, 98.9f, 99.1f);
	}

	[Fact]
	public void AtZeroEnergyAPlayerWithLivesLeftRespawnsInPlace()
	{
		HandleGameDescriptor d = PlayLevel();
		StandIn.Run(2.1f);
		GameObject.Find("pfBlueTank").transform.position = new Vector3(4, 0, 4);
		// With lives left, zero energy costs one life and refills energy, and the tank stays where
		// it was; the explosion appears half a unit above it.
		d.player1Energy = 0;
		StandIn.Frame();
		Assert.Equal(2, d.player1Lives);
		Assert.Equal(100f, d.player1Energy);
		Assert.Equal(new Vector3(4, 0.5f, 4), GameObject.Find("smallExplosion(Clone)").transform.position);
		Assert.Equal(new Vector3(4, 0, 4), GameObject.Find("pfBlueTank").transform.position);
	}

	[Fact]
	public void PlayerOnesLastLifeEndsTheGameAndResetsProgress()
	{
		HandleGameDescriptor d = PlayLevel(level: 2);
		StandIn.Run(2.1f);
		// On the last life the tank is removed at once, and the game over screen loads 1.9–2.1 s
		// later with progress reset to level 1 and 3 lives.
		d.player1Lives = 1;
		d.player1Energy = 0;
		StandIn.Frame();
		Assert.NotNull(GameObject.Find("largeExplosion(Clone)"));
		Assert.Null(GameObject.Find("pfBlueTank"));
		StandIn.Run(1.9f);
		Assert.Equal("FullGameLevel1", Application.loadedLevelName);
		StandIn.Run(0.2f);
		Assert.Equal("GameOverScreen", Application.loadedLevelName);
		Assert.Equal(1, PlayerPrefs.GetInt("current_level"));
		Assert.Equal(3, PlayerPrefs.GetInt("player1_lives"));
	}

	[Fact]
	public void PlayerTwosLastLifeOnlyRemovesPlayerTwo()
	{
		HandleGameDescriptor d = PlayLevel(player2: true);
		StandIn.Run(2.1f);
		d.player2Lives = 1;
		d.player2Energy = 0;
		// When player two runs out, only player two ends; player one and the level carry on.
		StandIn.Run(3);
		Assert.False(d.player2Active);
		Assert.Null(GameObject.Find("pfRedTank"));
		Assert.Equal("FullGameLevel1", Application.loadedLevelName);
		Assert.True(d.player1Active);
	}

	[Fact]
	public void ThePauseMenuAddsPlayerTwoOnContinueAndStopsTheDrain()
	{
		HandleGameDescriptor d = PlayLevel();
		// The 0.6 s waits let each menu move register. Turning player two on in the menu spawns
		// the red tank only once Continue is chosen, and energy does not drain while paused.
		StandIn.Run(2.5f);
		Tap("Return");
		Assert.True(d.isGamePaused);
		Assert.True(Find<GUITexture>("pause_tex").enabled);
		Assert.Equal("continueGameSelTexture", Texture("pause_continueGameTexture"));
		float energy = d.player1Energy;
		StandIn.Run(0.6f);
		Tap("UpArrow");
		Assert.Equal("player2IsNotActiveSelTexture", Texture("pause_pl2ActiveTexture"));
		Tap("Space");
		Assert.Equal("player2IsActiveSelTexture", Texture("pause_pl2ActiveTexture"));
		Assert.Null(GameObject.Find("pfRedTank"));
		StandIn.Run(0.6f);
		Tap("DownArrow");
		Assert.Equal(energy, d.player1Energy);
		Tap("Space");
		StandIn.Frame();
		Assert.False(d.isGamePaused);
		Assert.False(Find<GUITexture>("pause_tex").enabled);
		Assert.True(d.player2Active);
		Assert.NotNull(GameObject.Find("pfRedTank"));
	}

	[Fact]
	public void ThePauseMenuTogglesMusicAndQuitsToTheTitle()
	{
		PlayLevel();
		Tap("Return");
		StandIn.Run(0.6f);
		Tap("DownArrow");
		Tap("Space");
		Assert.Equal("musicOffSelTexture", Texture("pause_musicOnOffTexture"));
		Assert.False(Find<AudioSource>("GameDescriptor").isPlaying);
		StandIn.Run(0.6f);
		Tap("DownArrow");
		StandIn.Run(0.6f);
		Tap("DownArrow");
		Assert.Equal("quitToTitleSelTexture", Texture("pause_QuitToTitleTexture"));
		Tap("Space");
		Assert.Equal("GameTitleScreen", Application.loadedLevelName);
		// After the music is switched off, music_on is saved as 1; the credits test likewise
		// treats music_on 1 as music off.
		Assert.Equal(1, PlayerPrefs.GetInt("music_on"));
		Assert.Equal(0, PlayerPrefs.GetInt("sfx_on"));
	}

	[Fact]
	public void PlayerTwoJoinsNextToPlayerOne()
	{
		HandleGameDescriptor d = PlayLevel();
		GameObject blue = GameObject.Find("pfBlueTank");
		blue.transform.position = new Vector3(-2.5f, 0, 0);
		Tap("1");
		GameObject red = GameObject.Find("pfRedTank");
		Assert.True(d.player2Active);
		// Tapping 1 spawns the red tank one unit from the blue one, with 3 lives and full energy.
		Assert.Equal(new Vector3(-3, 0, 0), red.transform.position);
		Assert.InRange(Vector3.Distance(blue.transform.position, red.transform.position), 0.999f, 1.001f);
		Assert.Equal(3, d.player2Lives);
		Assert.Equal(100f, d.player2Energy);
	}

	[Fact]
	public void ScorePopupsAppearForKillScoresAndGoAfterFiveSecondsOfPlay()
	{
		HandleGameDescriptor d = PlayLevel();
		var at = new GameObject("target").transform;
		at.position = new Vector3(2, 1, 2);
		// Only the 200 award spawns a popup, at the target's x and z with y 0.1; the 25 award adds
		// none.
		d.DisplayScore(200, at);
		d.DisplayScore(25, at);
		GameObject popup = GameObject.Find("score200(Clone)");
		Assert.Equal(new Vector3(2, 0.1f, 2), popup.transform.position);
		Assert.Single(StandIn.Objects, go => go.name.StartsWith("score"));
		// The popup survives 3 s of play plus 3 s paused, and is gone 2.2 s after play resumes,
		// about 5 s of unpaused time in all.
		StandIn.Run(3);
		Tap("Return");
		StandIn.Run(3);
		Assert.True(popup);
		d.isGamePaused = false;
		StandIn.Run(2.2f);
		Assert.False(popup);
	}

	[Fact]
	public void TheCameraFollowsTheActiveTankOrTheMidpointOfBoth()
	{
		HandleGameDescriptor d = PlayLevel();
		GameObject.Find("pfBlueTank").transform.position = new Vector3(2, 0, 4);
		StandIn.Frame();
		// The camera sits at the tracked point plus (0, 14, -8): blue at (2, 0, 4) gives (2, 14,
		// -4), and with red at (6, 0, 0) the midpoint (4, 0, 2) gives (4, 14, -6).
		Assert.Equal(new Vector3(2, 14, -4), GameObject.Find("Main Camera").transform.position);
		Tap("1");
		GameObject.Find("pfBlueTank").transform.position = new Vector3(2, 0, 4);
		GameObject.Find("pfRedTank").transform.position = new Vector3(6, 0, 0);
		StandIn.Frame();
		Assert.Equal(new Vector3(4, 14, -6), GameObject.Find("Main Camera").transform.position);
	}
}
