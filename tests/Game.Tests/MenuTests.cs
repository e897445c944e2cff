/*
 * Drives the title menu, join screen, controls help, credits and end screens by playing each scene
 * and then tapping or holding keys and clicking GUI entries through StandIn. Assertions check
 * which texture marks the selected entry, which scene loads after the transition delay, and which
 * PlayerPrefs values a screen resets or saves. Where the tests bound the delay, the new scene
 * lands between about 0.9 s and 1.1 s after the choice.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	[Fact]
	public void TheTitleMenuStepsWithItsTexturesAndWraps()
	{
		Play("GameTitleScreen");
		// A hold right after a tap advances only one entry in 0.9 s, while a hold after a 0.6 s
		// wait advances two.
		StandIn.Run(0.6f);
		Tap("DownArrow");
		Assert.Equal("start_new_game_texture_off", Texture("start_new_game_texture"));
		Assert.Equal("continue_game_texture_on", Texture("continue_last_game_texture"));
		Hold("DownArrow", 0.9f);
		Assert.Equal("controls_info_texture_on", Texture("controls_info_texture"));
		Assert.Equal("continue_game_texture_off", Texture("continue_last_game_texture"));
		StandIn.Run(0.6f);
		Hold("UpArrow", 0.9f);
		Assert.Equal("start_new_game_texture_on", Texture("start_new_game_texture"));
		StandIn.Run(0.6f);
		// Moving up from the first entry wraps to Quit, and confirming Quit requests that the
		// application exit.
		Tap("UpArrow");
		Assert.Equal("quit_game_texture_on", Texture("quit_game_texture"));
		Tap("Return");
		Assert.True(StandIn.QuitRequested);
	}

	[Fact]
	public void NewGameResetsProgressAndLoadsTheJoinScreen()
	{
		PlayerPrefs.SetInt("current_level", 4);
		PlayerPrefs.SetInt("player1_score", 500);
		PlayerPrefs.SetInt("player1_lives", 1);
		PlayerPrefs.SetInt("player2_shot_power_level", 3);
		Play("GameTitleScreen");
		// New game is the first entry, so Return alone picks it; it resets the level, score, lives
		// and upgrades before the join screen loads.
		Tap("Return");
		StandIn.Run(0.9f);
		Assert.Equal("GameTitleScreen", Application.loadedLevelName);
		StandIn.Run(0.2f);
		Assert.Equal("GameSetupControls", Application.loadedLevelName);
		Assert.Equal(1, PlayerPrefs.GetInt("current_level"));
		Assert.Equal(0, PlayerPrefs.GetInt("player1_score"));
		Assert.Equal(3, PlayerPrefs.GetInt("player1_lives"));
		Assert.Equal(0, PlayerPrefs.GetInt("player2_shot_power_level"));
	}

	[Theory]
	[InlineData(1, "GameSetupControls")]
	[InlineData(2, "GameControlsHelpScreen")]
	[InlineData(3, "GameSettings")]
	[InlineData(4, "GameCredits")]
	public void TheOtherEntriesLoadTheirScreens(int steps, string level)
	{
		PlayerPrefs.SetInt("current_level", 4);
		Play("GameTitleScreen");
		// One step selects continue, which opens the join screen but keeps current_level at 4.
		for (int i = 0; i < steps; i++) { StandIn.Run(0.6f); Tap("DownArrow"); }
		Tap("Space");
		StandIn.Run(1.1f);
		Assert.Equal(level, Application.loadedLevelName);
		Assert.Equal(4, PlayerPrefs.GetInt("current_level"));
	}

	[Fact]
	public void TheNameAndTheOptInsAreEnteredAndSavedWhenTheScreenCloses()
	{
		Play("GameTitleScreen");
		Assert.Contains("textfield: Dana R. Miller", StandIn.Gui);
		StandIn.Type("Ada Lovelace");
		StandIn.Frame();
		// Toggle changes show in the GUI at once, but they reach PlayerPrefs only when the screen
		// is left, here by loading GameSettings.
		StandIn.Click("Upload scores");
		StandIn.Frame();
		StandIn.Click("Upload statistics");
		StandIn.Frame();
		Assert.Contains("toggle: [x] Upload statistics", StandIn.Gui);
		Assert.Equal(0, PlayerPrefs.GetInt("enable_stats_upload"));
		StandIn.LoadLevel("GameSettings");
		Assert.Equal("Ada Lovelace", PlayerPrefs.GetString("username"));
		Assert.Equal(1, PlayerPrefs.GetInt("enable_scores_upload"));
		Assert.Equal(1, PlayerPrefs.GetInt("enable_stats_upload"));
	}

	[Fact]
	public void TheJoinScreenJoinsBothPlayersAndStartsLevelOne()
	{
		// A first run: no level is saved yet, which counts as level 1.
		Play("GameSetupControls");
		Assert.Equal("01", Find<GUIText>("levelText").text);
		Assert.Equal(new[] { "level_digit_0", "level_digit_1" }, Drawn());
		Assert.False(Find<GUITexture>("pressStart_texture").enabled);
		// Space joins player one, and only then does the press-start prompt appear; Tab joins
		// player two.
		Tap("Space");
		Assert.Equal("player1JoinedTexture", Texture("player1_join_texture"));
		Assert.True(Find<GUITexture>("pressStart_texture").enabled);
		Tap("Tab");
		Assert.Equal("player2JoinedTexture", Texture("player2_join_texture"));
		Tap("Return");
		StandIn.Run(1.1f);
		Assert.Equal("FullGameLevel1", Application.loadedLevelName);
		Assert.Equal("01", Find<GUIText>("LevelNr").text);
		Assert.Equal(1, PlayerPrefs.GetInt("player1_active"));
		Assert.Equal(1, PlayerPrefs.GetInt("player2_active"));
		// With both players joined, a 36-character GUID string is stored; the next test shows that
		// none is stored with player one alone.
		Assert.Equal(36, PlayerPrefs.GetString("playthrough_guid").Length);
	}

	[Fact]
	public void TheJoinScreenTogglesPlayersAndStartsOnlyWithPlayerOne()
	{
		PlayerPrefs.SetInt("current_level", 3);
		Play("GameSetupControls");
		// Return does nothing while nobody has joined, and a second Tab takes player two back out.
		Tap("Return");
		StandIn.Run(1.1f);
		Assert.Equal("GameSetupControls", Application.loadedLevelName);
		Tap("Tab");
		Tap("Tab");
		Assert.Equal("player2JoinTexture", Texture("player2_join_texture"));
		Tap("Space");
		Tap("Return");
		StandIn.Run(1.1f);
		// With current_level 3, the scene loaded is PlGen.
		Assert.Equal("PlGen", Application.loadedLevelName);
		Assert.Equal(0, PlayerPrefs.GetInt("player2_active"));
		Assert.False(PlayerPrefs.HasKey("playthrough_guid"));
	}

	[Fact]
	public void BackOnTheJoinScreenReturnsToTheTitle()
	{
		Play("GameSetupControls");
		Tap("Backspace");
		StandIn.Run(1.1f);
		Assert.Equal("GameTitleScreen", Application.loadedLevelName);
	}

	[Fact]
	public void ControlsHelpShowsTheBindingsAndClosingReturnsToTheTitle()
	{
		Play("GameControlsHelpScreen");
		Assert.Contains("label: P1_Fire: Joystick1Button0 / Space", StandIn.Gui);
		// The cursor is shown while the help screen is open and hidden again after returning to
		// the title.
		Assert.True(Screen.showCursor);
		StandIn.Click("Close");
		StandIn.Run(0.9f);
		Assert.Equal("GameControlsHelpScreen", Application.loadedLevelName);
		StandIn.Run(0.2f);
		Assert.Equal("GameTitleScreen", Application.loadedLevelName);
		Assert.False(Screen.showCursor);
	}

	[Fact]
	public void CreditsPlayMusicRepeatTheRollAndGoBack()
	{
		PlayerPrefs.SetInt("music_volume", 4);
		Play("GameCredits");
		Assert.True(Find<AudioSource>("Main Camera").isPlaying);
		Assert.Contains("credits_music@0.8", StandIn.Sounds);
		// After 21 s, the credits roll animation has been started twice.
		StandIn.Run(21);
		Assert.True(Find<Animation>("credits_roll").IsPlaying("credits_roll"));
		Assert.Equal(2, StandIn.Sounds.Count(s => s == "animation credits_roll"));
		Tap("Backspace");
		StandIn.Run(1.1f);
		Assert.Equal("GameTitleScreen", Application.loadedLevelName);
	}

	[Fact]
	public void CreditsStopTheMusicWhenItIsOff()
	{
		PlayerPrefs.SetInt("music_on", 1);
		Play("GameCredits");
		Assert.False(Find<AudioSource>("Main Camera").isPlaying);
	}

	[Theory]
	[InlineData("GameOverScreen")]
	[InlineData("GameEndScreen")]
	public void BackOnTheEndScreensReturnsToTheTitleOnce(string level)
	{
		Play(level);
		// Holding Backspace for 0.5 s plays the screen's sound only once, and the title follows
		// within 1.1 s.
		Hold("Backspace", 0.5f);
		Assert.Equal(1, StandIn.Sounds.Count(s => s == level + "_sound@1"));
		StandIn.Run(0.6f);
		Assert.Equal("GameTitleScreen", Application.loadedLevelName);
	}
}
