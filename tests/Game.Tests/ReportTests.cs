/*
 * Records the web reports the game sends. Each test starts a loopback TcpListener on a free port,
 * lets ReportServer.Serve add every requested target to received, and points http_proxy at that
 * port so the game's requests reach the listener. JoinAndStartLevelOne walks the start, controls
 * and join screens with the opt-in prefs set. Reports pumps frames until enough targets have
 * arrived. Dispose clears the proxy before stopping the listener.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>The game's reports reach a listener on this machine through http_proxy.</summary>
public class ReportTests : GameTest
{
	/// <summary>
	/// Port 0 lets the system choose a free port; the constructor reads it back from LocalEndpoint.
	/// </summary>
	readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
	/// <summary>
	/// Written from the server callback on another thread, so every access takes a lock on it.
	/// </summary>
	readonly List<string> received = new List<string>();

	public ReportTests()
	{
		listener.Start();
		_ = ReportServer.Serve(listener, target => { lock (received) received.Add(target); });
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
	}

	public override void Dispose()
	{
		Environment.SetEnvironmentVariable("http_proxy", null);
		listener.Stop();
		base.Dispose();
	}

	string[] Reports(int count)
	{
		// Waits at most 100 rounds of one frame plus 20 ms. It returns whatever has arrived even
		// if that is fewer than count, so a missing report fails an assertion instead of hanging.
		for (int i = 0; i < 100; i++)
		{
			StandIn.Frame();
			lock (received) if (received.Count >= count) break;
			Thread.Sleep(20);
		}
		// %7C is the URL encoding of '|'; decoding it lets assertions match values such as 3|0|0.
		lock (received) return received.Select(r => r.Replace("%7C", "|")).ToArray();
	}

	static void JoinAndStartLevelOne(bool optIn)
	{
		// Both opt-ins share one flag here. The lives and level set below show up in the later
		// join report.
		PlayerPrefs.SetInt("enable_scores_upload", optIn ? 1 : 0);
		PlayerPrefs.SetInt("enable_stats_upload", optIn ? 1 : 0);
		PlayerPrefs.SetString("username", "Ada Lovelace");
		PlayerPrefs.SetInt("current_level", 1);
		PlayerPrefs.SetInt("player1_lives", 3);
		StandIn.LoadLevel("GameStartScreen");
		StandIn.Frame();
		StandIn.LoadLevel("GameSetupControls");
		StandIn.Frame();
		Tap("Space");
		Tap("Return");
	}

	[Fact]
	public void TheJoinScreenRegistersAndALevelReportCarriesTheSamePlaythroughId()
	{
		JoinAndStartLevelOne(true);
		// Joining sends the np, ns and ng reports, each carrying the ids kept in PlayerPrefs, and
		// sets oreg to 1 once the platform is registered.
		string[] reports = Reports(3);
		string pl = PlayerPrefs.GetString("platform_guid"), ss = PlayerPrefs.GetString("session_guid"), gg = PlayerPrefs.GetString("playthrough_guid");
		Assert.Contains("http://www.scores.example/tank_crush_v1_0pa0/tcreport.php?co=np&pl=" + pl, reports);
		Assert.Contains("http://www.scores.example/tank_crush_v1_0pa0/tcreport.php?co=ns&pl=" + pl + "&ss=" + ss, reports);
		Assert.Contains("http://www.scores.example/tank_crush_v1_0pa0/tcreport.php?co=ng&pl=" + pl + "&ss=" + ss + "&gg=" + gg + "&npl=0&un=Ada+Lovelace", reports);
		Assert.Equal(1, PlayerPrefs.GetInt("oreg"));
		StandIn.Run(1.1f);
		Assert.Equal("FullGameLevel1", Application.loadedLevelName);
		// The level is loaded after 1.1 s. Tapping 1 then sends the ps report, whose pp2 ends with
		// the 3 lives set above.
		Tap("1");
		string join = Reports(4).Single(r => r.Contains("co=ps"));
		Assert.StartsWith("http://www.reports.example/tank_crush_v1_0pa0/tcreport.php?co=ps&pl=" + pl + "&ss=" + ss + "&gg=" + gg + "&lv=1&ti=", join);
		Assert.EndsWith("&pp2=3|0|0", join);
	}

	[Fact]
	public void ThePlatformIsRegisteredOnceEver()
	{
		// With oreg already 1, no np report is sent.
		PlayerPrefs.SetInt("oreg", 1);
		JoinAndStartLevelOne(true);
		Assert.DoesNotContain(Reports(2), r => r.Contains("co=np"));
	}

	[Fact]
	public void WithTheOptInsOffNothingIsSent()
	{
		// With both opt-ins off, not even the join reports arrive within the wait.
		JoinAndStartLevelOne(false);
		StandIn.Run(1.1f);
		Tap("1");
		Assert.Empty(Reports(1));
	}

	[Fact]
	public void DeathsCompletedAndFailedNeedTheStatisticsOptIn()
	{
		JoinAndStartLevelOne(true);
		StandIn.Run(1.1f);
		HandleGameDescriptor d = Find<HandleGameDescriptor>("GameDescriptor");
		// With stat uploads off, losing energy still costs a life but sends no pd, and the
		// level-complete report is sent while game-completed is not. With stats back on, losing
		// the last life sends pd with pnr=1 and the gf report.
		d.GetComponent<HandleGamePlaythroughGuid2>().enableStatUploads = false;
		StandIn.Run(2);
		d.player1Energy = 0;
		StandIn.Frame();
		Assert.Equal(2, d.player1Lives);
		d.GetComponent<HandleGamePlaythroughGuid2>().ReportLevelComplete();
		d.GetComponent<HandleGamePlaythroughGuid2>().ReportGameCompleted();
		string[] reports = Reports(4);
		Assert.Single(reports, r => r.Contains("co=lc&"));
		Assert.DoesNotContain(reports, r => r.Contains("co=pd") || r.Contains("co=gc"));
		d.GetComponent<HandleGamePlaythroughGuid2>().enableStatUploads = true;
		d.player1Lives = 1;
		d.player1Energy = 0;
		StandIn.Run(2.2f);
		reports = Reports(6);
		Assert.Contains(reports, r => r.Contains("co=pd&") && r.Contains("&pnr=1&lv=1&pp1="));
		Assert.Contains(reports, r => r.Contains("co=gf&"));
	}
}
