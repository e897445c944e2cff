/*
 * Reads the player's name, upload opt-in flags and the platform and session ids from PlayerPrefs
 * at start, then sends GET requests that report a platform, a session or a new game whenever
 * either upload flag is set. StartNewGameGuid creates and stores a fresh playthrough id that
 * RegisterNewGame puts in its request, so it needs to be called first. The platform report goes
 * out once per device, guarded by a stored flag.
 */
using UnityEngine;
using System.Collections;
using System; // Because we use System.Guid

public class HandleGamePlaythroughGuid: MonoBehaviour 
{
	private string plGuid;
	private string seGuid;
	private string pltGuid;
	private string onlineReg;
	private string plGuidName = "platform_guid";
	private string seGuidName = "session_guid";
	private string pltGuidName = "playthrough_guid";
	public bool enableScoreUploads;
	public bool enableStatUploads;
	private string onlineRegKey = "oreg";
	public string username;
	private string usernameKey = "username";
	private string scoreUploadKey = "enable_scores_upload";
	private string statsUploadKey = "enable_stats_upload";
	// Use this for initialization
	void Start () 
	{
		username = PlayerPrefs.GetString (usernameKey).Trim();
		// Flags are stored as ints and only 1 counts as enabled, so a missing key, which GetInt
		// returns as 0, means disabled.
		int i = PlayerPrefs.GetInt (scoreUploadKey);
		if (i == 1)
			enableScoreUploads = true;
		else
			enableScoreUploads = false;
		
		i = PlayerPrefs.GetInt (statsUploadKey);
		if (i == 1)
			enableStatUploads = true;
		else
			enableStatUploads = false;
		
		plGuid = PlayerPrefs.GetString (plGuidName).Trim();
		// Ids are read once here; later changes to the stored keys don't reach the request URLs.
		seGuid = PlayerPrefs.GetString (seGuidName).Trim();
	}
	
	// Update is called once per frame
	void Update () 
	{		
	}

	/// <summary>
	/// Yielding the WWW object suspends the coroutine until the request ends; the response is never
	/// read.
	/// </summary>
	IEnumerator WwwUploadCoroutine (string url) 
	{
		WWW www = new WWW (url);
    	yield return www;
	}
	
	public void StartNewGameGuid ()
	{
		Guid uuid = Guid.NewGuid();
		pltGuid = uuid.ToString();
		PlayerPrefs.SetString (pltGuidName, pltGuid);
	}
	
	public void RegisterPlatform ()
	{
		if (enableScoreUploads == true || enableStatUploads == true)
		{
			int reg = PlayerPrefs.GetInt (onlineRegKey);
			// The flag is stored before the request starts, so later calls skip this report even
			// if the request failed.
			if (reg == 0)
			{
				PlayerPrefs.SetInt (onlineRegKey, 1);
				string url = "http://www.scores.example/tank_crush_v1_0pa0/tcreport.php?co=np&pl="+plGuid;
				StartCoroutine (WwwUploadCoroutine (url));
			}
		}
	}
	
	public void RegisterSession ()
	{
		if (enableScoreUploads == true || enableStatUploads == true)
		{
			string url = "http://www.scores.example/tank_crush_v1_0pa0/tcreport.php?co=ns&pl="+plGuid+"&ss="+seGuid;
			StartCoroutine (WwwUploadCoroutine (url));
		}
	}
	
	public void RegisterNewGame ()
	{
		if (enableScoreUploads == true || enableStatUploads == true)
		{
			// npl is always sent as 0.
			int newPlay = 0;
			// Only the username is URL-escaped; the other values are GUID strings.
			string url = "http://www.scores.example/tank_crush_v1_0pa0/tcreport.php?co=ng&pl="+plGuid+"&ss="+seGuid+"&gg="+pltGuid+"&npl="+newPlay+"&un="+WWW.EscapeURL(username);
			StartCoroutine (WwwUploadCoroutine (url));
		}
	}
}
