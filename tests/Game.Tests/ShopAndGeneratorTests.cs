/*
 * Covers the upgrade shop and the level generator. The shop tests seed PlayerPrefs with stars and
 * stock, move each player's cursor with their own keys, and read GUIText values, bar textures and
 * cursor heights. The generator tests load PlGen and compare sorted lists of the spawned clones.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopAndGeneratorTests : GameTest
{
	/// <summary>
	/// Rows are 50 pixels apart going down from 157, so row n sits at 157 - 50 × n.
	/// </summary>
	static float CursorY(string name) { return Find<GUITexture>(name).pixelInset.y; }

	[Fact]
	public void EachPlayerMovesACursorAndBuysWithStarsWithinCostsAndCaps()
	{
		PlayerPrefs.SetInt("current_level", 2);
		PlayerPrefs.SetInt("player1_active", 1);
		PlayerPrefs.SetInt("player2_active", 1);
		PlayerPrefs.SetInt("player1_stars", 12);
		PlayerPrefs.SetInt("player1_gun_rotation_level", 1);
		PlayerPrefs.SetInt("player1_nos_smart_bombs", 8);
		PlayerPrefs.SetInt("player2_stars", 3);
		Play("GameUpgradeShop");
		Assert.Equal("9", Find<GUIText>("pl1_nos_stars").text);
		Assert.Equal("bar_1", Texture("pl1_gun_rot_level"));
		Assert.Equal("02", Find<GUIText>("levelText").text);
		Assert.Equal(157, CursorY("pl1_shop_cursor"));
		// Holding Space for half a second and then releasing buys once: gun rotation goes to bar 2
		// and stars drop from 9 to 7.
		StandIn.Press("Space");
		StandIn.Run(0.5f);
		StandIn.Release("Space");
		StandIn.Frame();
		Assert.Equal("bar_2", Texture("pl1_gun_rot_level"));
		Assert.Equal("7", Find<GUIText>("pl1_nos_stars").text);
		// Five rows down reaches 157 - 250 = -93. A smart bomb there costs 5 stars (7 to 2), so
		// the second Space with 2 stars buys nothing.
		for (int i = 0; i < 5; i++) { StandIn.Run(0.6f); Tap("DownArrow"); }
		Assert.Equal(157 - 5 * 50, CursorY("pl1_shop_cursor"));
		Tap("Space");
		Assert.Equal("9", Find<GUIText>("pl1_nos_smarts").text);
		Assert.Equal("2", Find<GUIText>("pl1_nos_stars").text);
		Tap("Space");
		Assert.Equal("2", Find<GUIText>("pl1_nos_stars").text);
		// Player two moves with T and buys with Tab. With 3 stars, the shield at row 3 is not
		// bought.
		for (int i = 0; i < 3; i++) { StandIn.Run(0.6f); Tap("T"); }
		Assert.Equal(157 - 3 * 50, CursorY("pl2_shop_cursor"));
		Tap("Tab");
		Assert.Equal("3", Find<GUIText>("pl2_nos_stars").text);
		Assert.Equal("0", Find<GUIText>("pl2_nos_shields").text);
	}

	[Fact]
	public void BackRestoresThatPlayersStockAndStartSavesAndLoadsTheNextLevel()
	{
		PlayerPrefs.SetInt("current_level", 2);
		PlayerPrefs.SetInt("player1_active", 1);
		PlayerPrefs.SetInt("player1_stars", 9);
		PlayerPrefs.SetInt("player1_lives", 2);
		Play("GameUpgradeShop");
		// An inactive player's cursor is hidden. UpArrow from the top row wraps to row 7.
		Assert.False(Find<GUITexture>("pl2_shop_cursor").enabled);
		StandIn.Run(0.6f);
		Tap("UpArrow");
		Assert.Equal(157 - 7 * 50, CursorY("pl1_shop_cursor"));
		Tap("Space");
		Assert.Equal("3", Find<GUIText>("pl1_nos_lives").text);
		// Backspace undoes player one's purchase, restoring both lives and stars.
		Tap("Backspace");
		Assert.Equal("2", Find<GUIText>("pl1_nos_lives").text);
		Assert.Equal("9", Find<GUIText>("pl1_nos_stars").text);
		Tap("Space");
		// Return saves the bought life at 5 stars (9 to 4) and leaves the absent player's keys
		// unset. PlGen loads between 2.9 and 3.1 s later.
		Tap("Return");
		Assert.Equal(3, PlayerPrefs.GetInt("player1_lives"));
		Assert.Equal(4, PlayerPrefs.GetInt("player1_stars"));
		Assert.False(PlayerPrefs.HasKey("player2_lives"));
		StandIn.Run(2.9f);
		Assert.Equal("GameUpgradeShop", Application.loadedLevelName);
		StandIn.Run(0.2f);
		Assert.Equal("PlGen", Application.loadedLevelName);
	}

	/// <summary>
	/// Name, position and angles are joined and sorted, so two runs compare equal whatever the
	/// spawn order.
	/// </summary>
	static string[] Pieces()
	{
		return StandIn.Objects.Where(go => go.name.EndsWith("(Clone)"))
			.Select(go => go.name + go.transform.position + go.transform.eulerAngles).OrderBy(s => s).ToArray();
	}

	[Fact]
	public void AGeneratedLevelPlacesEachPieceLevelTimesTheSameWayEachTime()
	{
		// Level 3 gives 15 pieces, 3 of each of the five kinds, all on the ground, within x ±8,
		// and turned in 90-degree steps.
		LevelTests.PlayLevel(level: 3, scene: "PlGen");
		StandIn.LoadLevel("PlGen");
		string[] first = Pieces();
		Assert.Equal(15, first.Length);
		foreach (string piece in new[] { "pickup_star", "pickup_battery", "mine", "enemyTank", "blueLevelEndKey" })
			Assert.Equal(3, first.Count(p => p.StartsWith(piece + "(Clone)")));
		foreach (GameObject go in StandIn.Objects.Where(go => go.name.EndsWith("(Clone)")))
		{
			Assert.Equal(0, go.transform.position.y);
			Assert.InRange(go.transform.position.x, -8, 8);
			Assert.Equal(0, Mathf.Round(go.transform.eulerAngles.y) % 90);
		}
		// Drawing from Random between loads shows the layout does not depend on the shared random
		// state. Level 2 then gives 10 pieces in a different layout.
		Random.Range(0, 100);
		StandIn.LoadLevel("PlGen");
		Assert.Equal(first, Pieces());
		PlayerPrefs.SetInt("current_level", 2);
		StandIn.LoadLevel("PlGen");
		Assert.Equal(10, Pieces().Length);
		Assert.NotEqual(first.Take(10), Pieces());
	}

	[Fact]
	public void TheFirstLevelGeneratesNothing()
	{
		LevelTests.PlayLevel(level: 1, scene: "PlGen");
		Assert.Empty(Pieces());
	}
}
