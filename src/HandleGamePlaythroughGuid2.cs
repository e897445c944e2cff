/*
 * Reads upload flags, a username and three identifier strings from PlayerPrefs once in Start, then
 * sends gameplay events to a report script as HTTP GET query strings. Each Report method first
 * checks the score or stats flag. It then pulls level, elapsed time, scores or tank positions from
 * the shared HandleGameDescriptor on the GameDescriptor object, and hands the built URL to a
 * coroutine that starts the request. Start must run before any Report call, because the flags,
 * identifiers and descriptor reference are all filled there. The co parameter tags the event type
 * with lc, pd, gc, gf, ps or ds.
 */
using System;
using UnityEngine;

[Serializable]
public class HandleGamePlaythroughGuid2 : MonoBehaviour {
	string plGuidName;
	string plGuid;
	string seGuidName;
	object seGuid;
	string pltGuidName;
	string pltGuid;
	string onlineRegKey;
	string onlineReg;
	string usernameKey;
	public string username;
	string scoreUploadKey;
	public bool enableScoreUploads;
	string statsUploadKey;
	public bool enableStatUploads;
	GameObject gameDescriptor;
	HandleGameDescriptor handleGameDescriptorComponent;
	
	/// <summary>
	/// Only the PlayerPrefs key names are set here; the stored values are read later in Start.
	/// </summary>
	public HandleGamePlaythroughGuid2(){
		plGuidName = "platform_guid";
		seGuidName = "session_guid";
		pltGuidName = "playthrough_guid";
		onlineRegKey = "oreg";
		usernameKey = "username";
		scoreUploadKey = "enable_scores_upload";
		statsUploadKey = "enable_stats_upload";
	}

	public virtual void Start () {
		gameDescriptor = GameObject.Find("GameDescriptor");
		handleGameDescriptorComponent = (HandleGameDescriptor)gameDescriptor.GetComponent("HandleGameDescriptor");

		
		// PlayerPrefs.GetString returns an empty string for a missing key, so a first run gets an
		// empty username rather than null.
		username = PlayerPrefs.GetString(usernameKey).Trim();

		int returned = default(int);
		// A missing key reads as 0, so uploads stay off unless the stored value is exactly 1; any
		// other value, such as 2, also turns them off.
		returned = PlayerPrefs.GetInt(scoreUploadKey);
		if (returned == 1) {
			enableScoreUploads = true;
		}
		else {
			enableScoreUploads = false;
		}

		returned = PlayerPrefs.GetInt(statsUploadKey);
		if (returned == 1) {
			enableStatUploads = true;
		}
		else {
			enableStatUploads = false;
		}

		// The identifiers are trimmed here because they are later concatenated into URLs as-is,
		// without escaping.
		plGuid = PlayerPrefs.GetString(plGuidName).Trim();
		seGuid = PlayerPrefs.GetString(seGuidName).Trim();
		pltGuid = PlayerPrefs.GetString(pltGuidName).Trim();
	}

	/// <summary>
	/// Creating the WWW object starts the request, and yielding it suspends the coroutine until the
	/// request finishes; the response is never read.
	/// </summary>
	public virtual System.Collections.IEnumerator WwwUploadCoroutine (string url) {
		WWW www = new WWW (url);
		yield return www;
	}

	public virtual void ReportLevelComplete () {
		// Level completion goes out when either flag is on, while deaths, game completion and game
		// failure need the stats flag.
		if (enableScoreUploads ||
			enableStatUploads) {
			bool isPlayer1Active = handleGameDescriptorComponent.CheckPlayerActive(1);
			bool isPlayer2Active = handleGameDescriptorComponent.CheckPlayerActive(2);
			int numOfPlayers = 0;
			// Exactly one active player gives 1, both give 2, and neither leaves 0; for example,
			// player 1 active and player 2 inactive takes this first branch and sends npl=1.
			if (isPlayer1Active && !isPlayer2Active) {
				numOfPlayers = 1;
			}
			else if (!isPlayer1Active && isPlayer2Active) {
				numOfPlayers = 1;
			}
			else if (isPlayer1Active) {
				if (isPlayer2Active) {
					numOfPlayers = 2;
				}
			}
			
			int currLevel = handleGameDescriptorComponent.currLevel;
			float elapsedTime = handleGameDescriptorComponent.GetElapsedTime();
			
			int player1Score = handleGameDescriptorComponent.player1Score;
			int player2Score = handleGameDescriptorComponent.player2Score;

			// The float time and the scores use default string conversion, so the decimal
			// separator of ti follows the current culture.
			string url = "http://www.reports.example/tank_crush_v1_0pa0/tcreport.php?co=lc" + "&pl="+plGuid + "&ss="+seGuid + "&gg="+pltGuid + "&npl="+numOfPlayers + "&lv="+currLevel + "&ti="+elapsedTime + "&sc1="+player1Score + "&sc2="+player2Score;
			StartCoroutine(WwwUploadCoroutine (url));
		} // us

	} // ReportLevelComplete
	
	public virtual void ReportPlayerDeath (int playerNr) {
		if (enableStatUploads) {
			int currLevel = handleGameDescriptorComponent.currLevel;
			// Both tanks' positions are sent as x|y|z regardless of which player died, so
			// GetPlayerGobj must return a live object for both numbers when this runs.
			string player1Pos = handleGameDescriptorComponent.GetPlayerGobj(1).transform.position.x + "|" + 
				handleGameDescriptorComponent.GetPlayerGobj(1).transform.position.y + "|" +
				handleGameDescriptorComponent.GetPlayerGobj(1).transform.position.z;
			string player2Pos = handleGameDescriptorComponent.GetPlayerGobj(2).transform.position.x + "|" + 
				handleGameDescriptorComponent.GetPlayerGobj(2).transform.position.y + "|" +
				handleGameDescriptorComponent.GetPlayerGobj(2).transform.position.z;

			string url = "http://www.reports.example/tank_crush_v1_0pa0/tcreport.php?co=pd" + "&pl="+plGuid + "&ss="+seGuid + "&gg="+pltGuid + "&pnr="+playerNr + "&lv="+currLevel + "&pp1="+player1Pos + "&pp2="+player2Pos;
			StartCoroutine(WwwUploadCoroutine (url));
		} // us

	} // ReportPlayerDeath
	
	public virtual void ReportGameCompleted () {
		if (enableStatUploads) {
			// Game completion carries only the three identifiers and no level, time or position
			// data.
			string url = "http://www.reports.example/tank_crush_v1_0pa0/tcreport.php?co=gc" + "&pl="+plGuid + "&ss="+seGuid + "&gg="+pltGuid;
			StartCoroutine(WwwUploadCoroutine (url));
		} // us
	} // ReportGameCompleted

	public virtual void ReportGameFailed () {
		if (enableStatUploads) {
			int currLevel = handleGameDescriptorComponent.currLevel;
			float elapsedTime = handleGameDescriptorComponent.GetElapsedTime();

			string player1Pos = handleGameDescriptorComponent.GetPlayerGobj(1).transform.position.x + "|" + 
				handleGameDescriptorComponent.GetPlayerGobj(1).transform.position.y + "|" +
					handleGameDescriptorComponent.GetPlayerGobj(1).transform.position.z;
			string player2Pos = handleGameDescriptorComponent.GetPlayerGobj(2).transform.position.x + "|" + 
				handleGameDescriptorComponent.GetPlayerGobj(2).transform.position.y + "|" +
					handleGameDescriptorComponent.GetPlayerGobj(2).transform.position.z;

			string url = "http://www.reports.example/tank_crush_v1_0pa0/tcreport.php?co=gf" + "&pl="+plGuid + "&ss="+seGuid + "&gg="+pltGuid + "&lv="+ currLevel + "&ti=" + elapsedTime + "&pp1="+player1Pos + "&pp2="+player2Pos;
			StartCoroutine(WwwUploadCoroutine (url));
		} // us
	} // ReportGameFailed

	public virtual void ReportPlayer2Spawn () {
		// Player 2 spawn and despawn reports use the same payload layout as the game-failed
		// report, but with co=ps and co=ds, and they go out when either flag is set.
		if (enableScoreUploads ||
			enableStatUploads) {
			int currLevel = handleGameDescriptorComponent.currLevel;
			float elapsedTime = handleGameDescriptorComponent.GetElapsedTime();
			
			string player1Pos = handleGameDescriptorComponent.GetPlayerGobj(1).transform.position.x + "|" + 
				handleGameDescriptorComponent.GetPlayerGobj(1).transform.position.y + "|" +
					handleGameDescriptorComponent.GetPlayerGobj(1).transform.position.z;
			string player2Pos = handleGameDescriptorComponent.GetPlayerGobj(2).transform.position.x + "|" + 
				handleGameDescriptorComponent.GetPlayerGobj(2).transform.position.y + "|" +
					handleGameDescriptorComponent.GetPlayerGobj(2).transform.position.z;

			string url = "http://www.reports.example/tank_crush_v1_0pa0/tcreport.php?co=ps" + "&pl="+plGuid + "&ss="+seGuid + "&gg="+pltGuid + "&lv="+ currLevel + "&ti=" + elapsedTime + "&pp1="+player1Pos + "&pp2="+player2Pos;
			StartCoroutine(WwwUploadCoroutine (url));
		} // us	
			
	} // ReportPlayer2Spawn

	public virtual void ReportPlayer2Despawn () {
		if (enableScoreUploads ||
			enableStatUploads) {
			int currLevel = handleGameDescriptorComponent.currLevel;
			float elapsedTime = handleGameDescriptorComponent.GetElapsedTime();
			
			string player1Pos = handleGameDescriptorComponent.GetPlayerGobj(1).transform.position.x + "|" + 
				handleGameDescriptorComponent.GetPlayerGobj(1).transform.position.y + "|" +
					handleGameDescriptorComponent.GetPlayerGobj(1).transform.position.z;
			string player2Pos = handleGameDescriptorComponent.GetPlayerGobj(2).transform.position.x + "|" + 
				handleGameDescriptorComponent.GetPlayerGobj(2).transform.position.y + "|" +
					handleGameDescriptorComponent.GetPlayerGobj(2).transform.position.z;
			
			string url = "http://www.reports.example/tank_crush_v1_0pa0/tcreport.php?co=ds" + "&pl="+plGuid + "&ss="+seGuid + "&gg="+pltGuid + "&lv="+ currLevel + "&ti=" + elapsedTime + "&pp1="+player1Pos + "&pp2="+player2Pos;
			StartCoroutine(WwwUploadCoroutine (url));
		} // us
			
	} // ReportPlayer2Despawn
} // HandleGamePlaythroughGuid2
