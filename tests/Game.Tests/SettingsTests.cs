/*
 * Steps through the settings scene with key taps and GUI clicks. It checks the textures that show
 * saved values, the volume preview sounds, the values written to PlayerPrefs, and what the
 * graphics window applies to Screen and QualitySettings. The tests that point StandIn.PrefsPath at
 * a file in the test folder also check what is written to disk.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SettingsTests : GameTest
{
	[Fact]
	public void TheSettingsMenuShowsSavedValuesTogglesAndChangesVolumes()
	{
		Play("GameSettings");
		// The opening textures show the stored values: music bar 2 and sfx bar 5.
		Assert.Equal("graphics_sel", Texture("graphicsSettings"));
		Assert.Equal("volume_bar_2", Texture("musicVolumeBar"));
		Assert.Equal("volume_bar_5", Texture("sfxVolumeBar"));
		// Every move follows a 0.6 s wait, and the test keeps that gap throughout so the menu
		// takes the next input.
		StandIn.Run(0.6f);
		Tap("UpArrow");
		Assert.True(Find<GUITexture>("sfx_volume_cursor").enabled);
		StandIn.Run(0.6f);
		// The sfx bar is already at 5, so RightArrow leaves it there but still plays the preview
		// riff at volume 1.
		Tap("RightArrow");
		Assert.Equal("volume_bar_5", Texture("sfxVolumeBar"));
		Assert.Contains("sfxRiff@1", StandIn.Sounds);
		StandIn.Run(0.6f);
		Tap("UpArrow");
		// Return toggles sfx off, and its bar then shows 0.
		Tap("Return");
		Assert.Equal("sfx_off_sel", Texture("sfxOnOff"));
		Assert.Equal("volume_bar_0", Texture("sfxVolumeBar"));
		StandIn.Run(0.6f);
		Tap("UpArrow");
		StandIn.Run(0.6f);
		Tap("RightArrow");
		Assert.Equal("volume_bar_3", Texture("musicVolumeBar"));
		// Raising music from 2 to 3 plays the preview at 0.6, which is 3 / 5.
		Assert.Contains("musicRiff@0.6", StandIn.Sounds);
		StandIn.Run(0.6f);
		Tap("LeftArrow");
		StandIn.Run(0.6f);
		Tap("LeftArrow");
		StandIn.Run(0.6f);
		Tap("LeftArrow");
		Assert.Equal("volume_bar_1", Texture("musicVolumeBar"));
		// Backspace stores the values and the title screen follows about a second later.
		Tap("Backspace");
		Assert.Equal(0, PlayerPrefs.GetInt("music_on"));
		Assert.Equal(1, PlayerPrefs.GetInt("music_volume"));
		Assert.Equal(1, PlayerPrefs.GetInt("sfx_on"));
		Assert.Equal(5, PlayerPrefs.GetInt("sfx_volume"));
		StandIn.Run(1.1f);
		Assert.Equal("GameTitleScreen", Application.loadedLevelName);
	}

	[Fact]
	public void EntryZeroOpensTheGraphicsWindowAndPadInputWaits()
	{
		Play("GameSettings");
		// The cursor is hidden first so the test can see the window turning it on.
		Screen.showCursor = false;
		Tap("Return");
		Assert.Contains("window: Graphics Settings", StandIn.Gui);
		Assert.True(Screen.showCursor);
		StandIn.Run(0.6f);
		// While the window is open, keys neither move the menu nor save: the texture is unchanged
		// and no music_volume key exists.
		Tap("DownArrow");
		Tap("Backspace");
		Assert.Equal("graphics_sel", Texture("graphicsSettings"));
		Assert.False(PlayerPrefs.HasKey("music_volume"));
		StandIn.Click("Cancel");
		// Two frames let the Cancel click close the window, which hides the cursor again.
		StandIn.Frame();
		StandIn.Frame();
		Assert.DoesNotContain("window: Graphics Settings", StandIn.Gui);
		Assert.False(Screen.showCursor);
	}

	[Fact]
	public void AFirstRunStoresTheDefaultsWithoutApplyingThemAndTheWindowOpensOnThem()
	{
		// With an empty prefs file the defaults are stored and written to disk but not applied:
		// quality stays at 5 until Apply sets it to 3.
		StandIn.PrefsPath = Path.Combine(folder, "prefs.json");
		Screen.SetResolution(1920, 1080, false);
		Play("GameSettings");
		Assert.Equal("AutoDetect", PlayerPrefs.GetString("_gfxResolution"));
		Assert.Equal("Good", PlayerPrefs.GetString("_gfxQualityLevel"));
		Assert.Equal("Enabled", PlayerPrefs.GetString("_gfxAnisoLevel"));
		Assert.Equal("Medium", PlayerPrefs.GetString("_gfxTexRes"));
		Assert.Equal("1", PlayerPrefs.GetString("_gfxVsync"));
		Assert.Equal("2x", PlayerPrefs.GetString("_gfxAntiAliasing"));
		Assert.Equal(50f, PlayerPrefs.GetFloat("_gfxShadowDistance"));
		Assert.Equal(5, StandIn.QualityLevel);
		Assert.Contains("Good", File.ReadAllText(StandIn.PrefsPath));
		Tap("Return");
		StandIn.Click("Apply");
		StandIn.Frame();
		// AutoDetect keeps the current 1920 width and windowed mode.
		Assert.Equal(1920, Screen.width);
		Assert.False(Screen.fullScreen);
		Assert.Equal(3, StandIn.QualityLevel);
		Assert.Equal(AnisotropicFiltering.Enable, QualitySettings.anisotropicFiltering);
		Assert.Equal(1, QualitySettings.masterTextureLimit);
		Assert.Equal(1, QualitySettings.vSyncCount);
		Assert.Equal(2, QualitySettings.antiAliasing);
		Assert.Equal(50f, QualitySettings.shadowDistance);
	}

	[Fact]
	public void ApplySavesAndAppliesThePickedValuesAndALaterStartAppliesThemAgain()
	{
		StandIn.PrefsPath = Path.Combine(folder, "prefs.json");
		Play("GameSettings");
		Tap("Return");
		// Each click gets its own frame so the GUI handles one click at a time. The slider value
		// of 20 becomes the shadow distance.
		foreach (string click in new[] { "FullScreen Enabled", "1280x720", "Simple", "Show Advanced Settings", "0x", "High" })
		{
			StandIn.Click(click);
			StandIn.Frame();
		}
		StandIn.SetSlider(20);
		StandIn.Frame();
		Assert.Contains("label: Anisotropic Filtering", StandIn.Gui);
		StandIn.Click("Apply");
		StandIn.Frame();
		Assert.Equal(1280, Screen.width);
		Assert.Equal(720, Screen.height);
		Assert.False(Screen.fullScreen);
		Assert.Equal(2, StandIn.QualityLevel);
		Assert.Equal(0, QualitySettings.antiAliasing);
		Assert.Equal(0, QualitySettings.masterTextureLimit);
		Assert.Equal(20f, QualitySettings.shadowDistance);
		Assert.Equal("1280x720", PlayerPrefs.GetString("_gfxResolution"));
		Assert.Equal("Simple", PlayerPrefs.GetString("_gfxQualityLevel"));
		Assert.Equal("Disabled", PlayerPrefs.GetString("_gfxFullScreen"));
		Assert.Contains("1280x720", File.ReadAllText(StandIn.PrefsPath));

		// Screen and quality are changed before reloading, so matching values afterwards prove
		// that starting the scene applies the saved settings again.
		Screen.SetResolution(1920, 1080, true);
		QualitySettings.SetQualityLevel(5);
		StandIn.LoadLevel("GameSettings");
		Assert.Equal(1280, Screen.width);
		Assert.False(Screen.fullScreen);
		Assert.Equal(2, StandIn.QualityLevel);
		Assert.Equal(20f, QualitySettings.shadowDistance);
	}
}
