/*
 * Checks the start screen's handling of the start button, screen-size quit, platform input
 * bindings, music settings and saved ids, using StandIn to press keys, set axes and load scenes.
 */
using UnityEngine;
using Xunit;

public class StartScreenTests : GameTest
{
	[Fact]
	public void ReleasingReturnLoadsTheTitleOneSecondLater()
	{
		StandIn.LoadLevel("GameStartScreen");
		// cInput reports P1_Start as soon as Return is pressed. The title loads about a second
		// after release: still the start screen at 0.9 s, the title at 1.1 s.
		Assert.False(cInput.GetButton("P1_Start"));
		StandIn.Press("Return");
		Assert.True(cInput.GetButton("P1_Start"));
		StandIn.Frame();
		StandIn.Release("Return");
		StandIn.Run(0.9f);
		Assert.Equal("GameStartScreen", Application.loadedLevelName);
		StandIn.Run(0.2f);
		Assert.Equal("GameTitleScreen", Application.loadedLevelName);
	}

	[Fact]
	public void ASmallScreenQuitsInsteadOfLoading()
	{
		// An 800×600 screen requests quit instead of loading the title.
		Screen.SetResolution(800, 600, false);
		StandIn.LoadLevel("GameStartScreen");
		Tap("Space");
		StandIn.Run(1.5f);
		Assert.True(StandIn.QuitRequested);
		Assert.Equal("GameStartScreen", Application.loadedLevelName);
	}

	[Fact]
	public void OnOtherPlatformsTheOSXBindingsAreMade()
	{
		Application.platform = RuntimePlatform.OSXPlayer;
		StandIn.LoadLevel("GameStartScreen");
		StandIn.Press("Joystick1Button4");
		Assert.True(cInput.GetButton("P1_Start"));
	}

	[Theory]
	[InlineData(RuntimePlatform.WindowsPlayer)]
	[InlineData(RuntimePlatform.OSXPlayer)]
	public void PlayerTwosStickDrivesOnItsSecondAxisAndTurnsOnItsFirst(RuntimePlatform platform)
	{
		// On both platforms, player two's second axis drives the tank straight ahead and its first
		// axis turns it at least 10 degrees.
		Application.platform = platform;
		LevelTests.PlayLevel(player2: true);
		Transform red = GameObject.Find("pfRedTank").transform;
		Vector3 start = red.position;
		StandIn.SetAxis("Joy2 Axis 2", 1);
		StandIn.Run(1);
		Assert.InRange(Vector3.Distance(start, red.position), 0.5f, 100);
		Assert.InRange(Vector3.Angle(Vector3.forward, red.forward), 0, 0.1f);
		StandIn.SetAxis("Joy2 Axis 2", 0);
		StandIn.SetAxis("Joy2 Axis 1", 1);
		StandIn.Run(1);
		Assert.InRange(Vector3.Angle(Vector3.forward, red.forward), 10, 180);
	}

	[Fact]
	public void MusicFollowsTheSavedSettings()
	{
		// Volume 3 plays at 0.6, which is 3 / 5. After Reset, SceneBuilder must be set again
		// before the next load.
		PlayerPrefs.SetInt("music_volume", 3);
		StandIn.LoadLevel("GameStartScreen");
		StandIn.Frame();
		Assert.Contains("StartScreen_sound@0.6", StandIn.Sounds);
		StandIn.Reset();
		StandIn.SceneBuilder = Scenes.Build;
		PlayerPrefs.SetInt("music_on", 1);
		StandIn.LoadLevel("GameStartScreen");
		StandIn.Frame();
		Assert.False(Find<AudioSource>("StartScreen").isPlaying);
	}

	[Fact]
	public void TheDeviceIdIsKeptAndTheSessionIdReplacedOnEachStart()
	{
		StandIn.LoadLevel("GameStartScreen");
		StandIn.Frame();
		string device = PlayerPrefs.GetString("platform_guid"), session = PlayerPrefs.GetString("session_guid");
		// A GUID in text form is 36 characters. The platform id survives a reload; the session id
		// does not.
		Assert.Equal(36, device.Length);
		StandIn.LoadLevel("GameStartScreen");
		StandIn.Frame();
		Assert.Equal(device, PlayerPrefs.GetString("platform_guid"));
		Assert.NotEqual(session, PlayerPrefs.GetString("session_guid"));
	}
}
