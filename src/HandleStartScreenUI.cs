/*
 * Sets up the start screen. On wake it works out the platform and quits on anything other than
 * macOS or Windows. It then hides the cursor, may raise graphics quality, and binds both players'
 * controls through cInput, using different joystick button numbers on each platform. Start reads
 * the saved audio settings and plays or stops music on this object's AudioSource. Update waits for
 * player 1 to release any of six buttons, then a coroutine plays a navigation sound on the same
 * source, waits a second, and loads the title scene or quits.
 */
using UnityEngine;
using System;
using System.Collections;

[System.Serializable]
public class HandleStartScreenUI : MonoBehaviour
{
	/// <summary>
	/// Audio settings as read by LoadAudioSettings; volumes are steps that get multiplied by 0.2,
	/// so step 5 gives full volume.
	/// </summary>
	private bool musicIsOn = false;
	private int musicVolume = 0;
	private bool sfxIsOn = false;
	private int sfxVolume = 0;
	
	/// <summary>
	/// Set once the level load begins; Update then returns early, so the coroutine is not started
	/// again during its one-second wait.
	/// </summary>
	private bool levelIsLoading = false;

	public AudioClip navSound;

	/// <summary>
	/// 1 on macOS and 0 on Windows; it selects which set of bindings Awake installs.
	/// </summary>
	private int OS_Switch = 1;
	/// <summary>
	/// 1 in the editor, where ProceedWithLevelLoad skips the screen-size check.
	/// </summary>
	private int DEBUG_Switch = 0;
	
	public void Awake()
	{
		if(Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer) {
			OS_Switch = 1;
		}
		else if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer) {
			OS_Switch = 0;
		}
		else {
			// Quit does not end Awake, and OS_Switch keeps its default of 1, so the rest of Awake
			// still runs with the macOS bindings.
			Application.Quit();
		}
		
		if(Application.isEditor) {
			DEBUG_Switch = 1;
		}
		
		Screen.showCursor = false;

		// Runs only when the key is absent: it switches to the last, highest-indexed quality level
		// and applies expensive changes as well, so with six levels it picks index 5.
		if(!PlayerPrefs.HasKey("_dubl")) {
			string[] qSettingsNames = QualitySettings.names;
			QualitySettings.SetQualityLevel(qSettingsNames.Length - 1, true);
		}

		// Windows bindings: each action gets a joystick input and a keyboard key, and duplicates
		// are not allowed. The macOS branch below differs only in the joystick buttons for Fire,
		// FireSmartBomb, FireCannonBomb and Start, and in allowing duplicates.
		if(OS_Switch == 0)  {
			cInput.allowDuplicates = false;
		
		    cInput.SetKey("P1_Fire", "Joystick1Button0", "Space");
		    cInput.SetKey("P1_TurretFire", "Joystick1Button5", "RightShift");
		    cInput.SetKey("P1_FireSmartBomb", "Joystick1Button2", "RightControl");
		    cInput.SetKey("P1_FireCannonBomb", "Joystick1Button3", "RightAlt");
		    cInput.SetKey("P1_Start", "Joystick1Button7", "Return");
		    cInput.SetKey("P1_Back", "Joystick1Button6", "Backspace");
		
		    cInput.SetKey("P1_RotateLeft", "Joy1 Axis 1-", "LeftArrow");
		    cInput.SetKey("P1_RotateRight", "Joy1 Axis 1+", "RightArrow");
		    // Joins the two rotate actions into one axis read as P1_Rotate; the move and turret
		    // axes below are built the same way.
		    cInput.SetAxis("P1_Rotate", "P1_RotateLeft", "P1_RotateRight");
		
		    cInput.SetKey("P1_MoveForward", "Joy1 Axis 2+", "DownArrow");
		    cInput.SetKey("P1_MoveBack", "Joy1 Axis 2-", "UpArrow");
		    cInput.SetAxis("P1_Move", "P1_MoveForward", "P1_MoveBack");
		    
		    cInput.SetKey("P1_TurretRotateLeft", "Joy1 Axis 4-", "Home");
		    cInput.SetKey("P1_TurretRotateRight", "Joy1 Axis 4+", "End");
		    cInput.SetAxis("P1_TurretRotate", "P1_TurretRotateLeft", "P1_TurretRotateRight");
		    
		    cInput.SetKey("P2_Fire", "Joystick2Button0", "Tab");
		    cInput.SetKey("P2_TurretFire", "Joystick2Button5", "LeftShift");
		    cInput.SetKey("P2_FireSmartBomb", "Joystick2Button2", "LeftControl");
		    cInput.SetKey("P2_FireCannonBomb", "Joystick2Button3", "LeftAlt");
		    cInput.SetKey("P2_Start", "Joystick2Button7", "1");
		    cInput.SetKey("P2_Back", "Joystick2Button6", "2");
		
		    cInput.SetKey("P2_RotateLeft", "Joy2 Axis 1-", "F");
		    cInput.SetKey("P2_RotateRight", "Joy2 Axis 1+", "H");
		    cInput.SetAxis("P2_Rotate", "P2_RotateLeft", "P2_RotateRight");
		
		    // Player 2 move uses axis 2, as player 1 does; axis 1 turns the tank.
		    cInput.SetKey("P2_MoveForward", "Joy2 Axis 2+", "T");
		    cInput.SetKey("P2_MoveBack", "Joy2 Axis 2-", "G");
		    cInput.SetAxis("P2_Move", "P2_MoveForward", "P2_MoveBack");
		    
		    cInput.SetKey("P2_TurretRotateLeft", "Joy2 Axis 4-", "Y");
		    cInput.SetKey("P2_TurretRotateRight", "Joy2 Axis 4+", "X");
		    cInput.SetAxis("P2_TurretRotate", "P2_TurretRotateLeft", "P2_TurretRotateRight");
		    
		    // The mouse actions have a single input each and are the same on both platforms.
		    cInput.SetKey("MouseClick", "Mouse0");
		    cInput.SetKey("MouseScrollDown", "Mouse Wheel Down");
		    cInput.SetKey("MouseScrollUp", "Mouse Wheel Up");
		}
		else {
			cInput.allowDuplicates = true;
		
		    cInput.SetKey("P1_Fire", "Joystick1Button2", "Space");
		    cInput.SetKey("P1_TurretFire", "Joystick1Button5", "RightShift");
		    cInput.SetKey("P1_FireSmartBomb", "Joystick1Button3", "RightControl");
		    cInput.SetKey("P1_FireCannonBomb", "Joystick1Button0", "RightAlt");
		    cInput.SetKey("P1_Start", "Joystick1Button4", "Return");
		    cInput.SetKey("P1_Back", "Joystick1Button6", "Backspace");
		
		    cInput.SetKey("P1_RotateLeft", "Joy1 Axis 1-", "LeftArrow");
		    cInput.SetKey("P1_RotateRight", "Joy1 Axis 1+", "RightArrow");
		    cInput.SetAxis("P1_Rotate", "P1_RotateLeft", "P1_RotateRight");
		
		    cInput.SetKey("P1_MoveForward", "Joy1 Axis 2+", "DownArrow");
		    cInput.SetKey("P1_MoveBack", "Joy1 Axis 2-", "UpArrow");
		    cInput.SetAxis("P1_Move", "P1_MoveForward", "P1_MoveBack");
		    
		    cInput.SetKey("P1_TurretRotateLeft", "Joy1 Axis 4-", "Home");
		    cInput.SetKey("P1_TurretRotateRight", "Joy1 Axis 4+", "End");
		    cInput.SetAxis("P1_TurretRotate", "P1_TurretRotateLeft", "P1_TurretRotateRight");
		    
		    cInput.SetKey("P2_Fire", "Joystick2Button2", "Tab");
		    cInput.SetKey("P2_TurretFire", "Joystick2Button5", "LeftShift");
		    cInput.SetKey("P2_FireSmartBomb", "Joystick2Button3", "LeftControl");
		    cInput.SetKey("P2_FireCannonBomb", "Joystick2Button0", "LeftAlt");
		    cInput.SetKey("P2_Start", "Joystick2Button4", "1");
		    cInput.SetKey("P2_Back", "Joystick2Button6", "2");
		
		    cInput.SetKey("P2_RotateLeft", "Joy2 Axis 1-", "F");
		    cInput.SetKey("P2_RotateRight", "Joy2 Axis 1+", "H");
		    cInput.SetAxis("P2_Rotate", "P2_RotateLeft", "P2_RotateRight");
		
		    cInput.SetKey("P2_MoveForward", "Joy2 Axis 2+", "T");
		    cInput.SetKey("P2_MoveBack", "Joy2 Axis 2-", "G");
		    cInput.SetAxis("P2_Move", "P2_MoveForward", "P2_MoveBack");
		    
		    cInput.SetKey("P2_TurretRotateLeft", "Joy2 Axis 4-", "Y");
		    cInput.SetKey("P2_TurretRotateRight", "Joy2 Axis 4+", "X");
		    cInput.SetAxis("P2_TurretRotate", "P2_TurretRotateLeft", "P2_TurretRotateRight");
		    
		    cInput.SetKey("MouseClick", "Mouse0");
		    cInput.SetKey("MouseScrollDown", "Mouse Wheel Down");
		    cInput.SetKey("MouseScrollUp", "Mouse Wheel Up");
		}
	}
	
	public void Start()
	{
		// Must run before the volume is set, or the fields still hold their defaults and the music
		// stays off.
		LoadAudioSettings();

		if(musicIsOn) {
			// Volume step times 0.2: a stored 3 gives 0.6, and a missing step reads as 0, becomes
			// 1, and gives 0.2.
			gameObject.audio.volume = (float)musicVolume * 0.2F;
			gameObject.audio.Play();
		}
		else {
			gameObject.audio.Stop();
		}
	}

	public void Update()
	{
		if(levelIsLoading) {
			return;
		}

		// Only player 1's buttons leave the screen; checking the release means one tap triggers
		// the load once.
		if(cInput.GetButtonUp("P1_Start") || cInput.GetButtonUp("P1_Fire") || cInput.GetButtonUp("P1_TurretFire") || cInput.GetButtonUp("P1_FireSmartBomb") || cInput.GetButtonUp("P1_FireCannonBomb") || cInput.GetButtonUp("P1_Back")) {
			// Music stops first because the same AudioSource plays the navigation sound next.
			gameObject.audio.Stop();
			levelIsLoading = true;
			StartCoroutine(ProceedWithLevelLoad());
		}
	}

	public IEnumerator ProceedWithLevelLoad()
	{
		if(sfxIsOn) {
			// The shared source is set to the sfx level before the one-shot; the default step 5
			// gives 1.0.
			gameObject.audio.volume = (float)sfxVolume * 0.2F;
			gameObject.audio.PlayOneShot(navSound);
		}

		// Gives the sound one second to play before the scene changes.
		yield return new WaitForSeconds(1.0F);

		if(DEBUG_Switch == 0) {
			// Outside the editor the screen must be at least 1024 by 768; a smaller screen quits
			// instead of loading.
			if(Screen.width >= 1024 && Screen.height >= 768) {
				Application.LoadLevel("GameTitleScreen");
			}
			else {
				Application.Quit();
			}
		}
		else {
			Application.LoadLevel("GameTitleScreen");
		}
	}
	
	public void LoadAudioSettings()
	{
		// PlayerPrefs.GetInt returns 0 for a missing key, so 0 means on and a first run starts
		// with music and sound on.
		int audioPref = PlayerPrefs.GetInt("music_on");
		if(audioPref == 0) {
			musicIsOn = true;
		}
		else {
			musicIsOn = false;
		}

		musicVolume = PlayerPrefs.GetInt("music_volume");
		// A stored or missing 0 becomes step 1 for music and step 5 for sound, so the volume alone
		// never silences either.
		if(musicVolume == 0) {
			musicVolume = 1;
		}

		audioPref = PlayerPrefs.GetInt("sfx_on");
		if(audioPref == 0) {
			sfxIsOn = true;
		}
		else {
			sfxIsOn = false;
		}

		sfxVolume = PlayerPrefs.GetInt("sfx_volume");
		if(sfxVolume == 0) {
			sfxVolume = 5;
		}
	}
}
