/*
 * Shows an editable player name and two upload toggles each GUI pass, and saves them to
 * PlayerPrefs when the object is destroyed, under the keys the playthrough component reads. The
 * toggles start unchecked every time, so stored opt-ins are replaced by whatever the player leaves
 * set.
 */
using UnityEngine;

public class HandleUsernameInput: MonoBehaviour 
{
	public bool enableScoreUploads;
	public bool enableStatUploads;
	public string username;
	private string usernameKey = "username";
	private string scoreUploadKey = "enable_scores_upload";
	private string statsUploadKey = "enable_stats_upload";
			
	// Use this for initialization
	void Start () 
	{
		username = PlayerPrefs.GetString (usernameKey).Trim();
		if (string.IsNullOrEmpty (username))
		{
			// A default name is stored so the field starts non-empty on first run.
			username = "Dana R. Miller";
			PlayerPrefs.SetString (usernameKey, username);
		}
		enableScoreUploads = false;
		enableStatUploads = false;
	}
	
	// Update is called once per frame
	void Update () 
	{		
	}
	
	void OnGUI () 
	{
		GUILayout.BeginVertical();
		GUILayout.Label("Player name");
		username = GUILayout.TextField(username);
		enableScoreUploads = GUILayout.Toggle(enableScoreUploads, "Upload scores");
		enableStatUploads = GUILayout.Toggle(enableStatUploads, "Upload statistics");
		GUILayout.EndVertical();
	}

	/// <summary>
	/// Booleans are written as 1 or 0, matching the reader, which treats only 1 as enabled.
	/// </summary>
	void OnDestroy()
	{
		PlayerPrefs.SetString (usernameKey, username);
		if (enableScoreUploads == true)
			PlayerPrefs.SetInt (scoreUploadKey, 1);
		else
			PlayerPrefs.SetInt (scoreUploadKey, 0);
		
		if (enableStatUploads == true)
			PlayerPrefs.SetInt (statsUploadKey, 1);
		else
			PlayerPrefs.SetInt (statsUploadKey, 0);
	}
}
