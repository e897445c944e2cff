/*
 * Loads each listed scene with a current level and both players active, runs three seconds, and
 * requires the same scene to still be loaded. A scene that fails in its scripts or switches away
 * early fails the test.
 */
using UnityEngine;
using Xunit;

public class SceneTests : GameTest
{
	[Theory]
	[InlineData("GameStartScreen")]
	[InlineData("GameTitleScreen")]
	[InlineData("GameSetupControls")]
	[InlineData("GameControlsHelpScreen")]
	[InlineData("GameSettings")]
	[InlineData("GameCredits")]
	[InlineData("GameUpgradeShop")]
	[InlineData("FullGameLevel1")]
	[InlineData("PlGen")]
	[InlineData("GameOverScreen")]
	[InlineData("GameEndScreen")]
	public void EachSceneTheGameLoadsRunsItsScripts(string level)
	{
		PlayerPrefs.SetInt("current_level", 2);
		PlayerPrefs.SetInt("player1_active", 1);
		PlayerPrefs.SetInt("player2_active", 1);
		Play(level);
		StandIn.Run(3);
		Assert.Equal(level, Application.loadedLevelName);
	}
}
