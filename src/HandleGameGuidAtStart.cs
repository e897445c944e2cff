using UnityEngine;
using System; // Because we use System.Guid

public class HandleGameGuidAtStart: MonoBehaviour 
{
	private string plGuid;
	private string seGuid;
	private string plGuidName = "platform_guid";
	private string seGuidName = "session_guid";
	
	// Use this for initialization
	void Start () 
	{
		plGuid = PlayerPrefs.GetString (plGuidName).Trim();
		// Made once per device and kept across runs; only a missing or blank value is replaced.
		if (String.IsNullOrEmpty(plGuid)) 
		{
			Guid uuid = Guid.NewGuid();
			plGuid = uuid.ToString();
			PlayerPrefs.SetString (plGuidName, plGuid);
		}
		
		// Replaced on every start.
		Guid uuid1 = Guid.NewGuid();
		seGuid = uuid1.ToString();
		PlayerPrefs.SetString (seGuidName, seGuid);
	}
	
	// Update is called once per frame
	void Update () 
	{		
	}
}
