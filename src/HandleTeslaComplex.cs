/*
 * Runs a field that alternates between 4 seconds at rest and 1 second of emitting. Trigger events
 * record whether each player tank is inside. On every emitting frame, each active player inside is
 * sent HandleTeslaHit, the field's renderer is shown, and the sound plays at the global sfx
 * volume. Nothing advances while the game is paused or warping, so the timer freezes as well.
 */
using UnityEngine;
using System;

[System.Serializable]
public class HandleTeslaComplex : MonoBehaviour
{
	public GameObject gobjField;

	private GameObject player1Gobj;
	private GameObject player2Gobj;

	private GameObject gameDescriptor = null;
	private HandleGameDescriptor handleGameDescriptorComponent;

    /// <summary>
    /// timeMark counts seconds in the current phase and resets to 0 at each switch, so any time
    /// past the limit is dropped.
    /// </summary>
    private bool isEmitting;
    private float restTimeSecs = 4;
    private float emitTimeSecs = 1;
    private float timeMark;
    private bool player1Inside;
    private bool player2Inside;
	
	private ControlPlayerTankPhysics player1ControlPlayerTankPhysicsComponent;
	private ControlPlayerTankPhysics player2ControlPlayerTankPhysicsComponent;

	private bool musicIsOn = false;
	private int musicVolume = 0;
	private bool sfxIsOn = false;
	private int sfxVolume = 0;

	public void Start()
	{
		LoadAudioSettings();
	
		gameDescriptor = GameObject.Find("GameDescriptor");
		handleGameDescriptorComponent = (HandleGameDescriptor)gameDescriptor.GetComponent(typeof(HandleGameDescriptor));
		
		player1Gobj = GameObject.Find("pfBlueTank");
		player1ControlPlayerTankPhysicsComponent = (ControlPlayerTankPhysics)player1Gobj.GetComponent(typeof(ControlPlayerTankPhysics));

		player2Gobj = GameObject.Find("pfRedTank");
		// Player 2 may be absent at start; Update looks it up again once player 2 becomes active.
		if(player2Gobj != null) {
			player2ControlPlayerTankPhysicsComponent = (ControlPlayerTankPhysics)player2Gobj.GetComponent(typeof(ControlPlayerTankPhysics));
		}

		timeMark = 0;
	}
	
	public void Update()
	{
		if(handleGameDescriptorComponent.isGamePaused == true || handleGameDescriptorComponent.isWarping == true) {
			return;
		}
		
		if(handleGameDescriptorComponent.player2Active == true && player2Gobj == null) {
			player2Gobj = GameObject.Find("pfRedTank");
			player2ControlPlayerTankPhysicsComponent = (ControlPlayerTankPhysics)player2Gobj.GetComponent(typeof(ControlPlayerTankPhysics));
		}
		
		float deltaTime = Time.deltaTime;
		timeMark += deltaTime;

		if(isEmitting) {
			if(timeMark > emitTimeSecs) {
				isEmitting = false;
				timeMark = 0;
				if(audio.isPlaying) {
					audio.Stop();
				}
			}
		}
		else {
			if(timeMark > restTimeSecs) {
				isEmitting = true;
				timeMark = 0;
				
				// Sound plays only when the global sfx setting is on; the volume is reapplied on
				// each emitting frame, so a changed setting takes effect mid-burst.
				if(handleGameDescriptorComponent.GetGlobalSfxSetting()) {
					audio.volume = handleGameDescriptorComponent.GetGlobalSfxVolume();
					audio.Play();
				}
			}
		}
		
		if(isEmitting) {
			if(handleGameDescriptorComponent.GetGlobalSfxSetting()) {
				audio.volume = handleGameDescriptorComponent.GetGlobalSfxVolume();
			}

			gobjField.renderer.enabled = true;

			// This is called on every frame of the burst, so a tank that stays inside for the
			// whole second is hit about 60 times at 60 frames per second.
			if(handleGameDescriptorComponent.CheckPlayerActive(1) && player1Inside) {
				player1ControlPlayerTankPhysicsComponent.HandleTeslaHit();
			}

			if(handleGameDescriptorComponent.CheckPlayerActive(2) && player2Inside) {
				player2ControlPlayerTankPhysicsComponent.HandleTeslaHit();
			}
		}
		else {
			gobjField.renderer.enabled = false;
		}
	}

	public void OnTriggerEnter(Collider other)
	{
    	// Only the two tanks found by name count. A tank that is found after it has already
    	// entered is not flagged until it enters again.
    	if(other.gameObject == player1Gobj) {
    		player1Inside = true;
		}
		else if(other.gameObject == player2Gobj) {
    		player2Inside = true;
		}
	}
	
	public void OnTriggerExit(Collider other)
	{
    	if(other.gameObject == player1Gobj) {
    		player1Inside = false;
		}
		else if(other.gameObject == player2Gobj) {
    		player2Inside = false;
		}
	}
	
	public void LoadAudioSettings()
	{
		// The same rules as on the start screen: 0 means on, and zero volumes become 1 for music
		// and 5 for sound.
		int audioPref = PlayerPrefs.GetInt("music_on");
		if(audioPref == 0) {
			musicIsOn = true;
		}
		else {
			musicIsOn = false;
		}

		musicVolume = PlayerPrefs.GetInt("music_volume");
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
