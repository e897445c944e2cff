/*
 * Runs one level of a one- or two-player tank game. Awake restores the level number and player
 * data from PlayerPrefs, and Start finds the HUD objects, tunes each tank from its upgrade levels
 * and spawns the tanks. Each Update reads the start and bomb buttons, drains energy, ages floating
 * score popups and drives an enemy UFO and its bombs, while OnGUI draws the numbers as digit
 * textures. Other components report pickups, hits, warps and bomb lifecycles through the public
 * Handle, Score and Player methods, which change the shared per-player fields. Level completion,
 * game over and finishing the last level write or reset PlayerPrefs before loading another scene,
 * so the next instance of this component reads those values back in Awake.
 */
using System.Collections;
using UnityEngine;


[System.Serializable]
public class HandleGameDescriptor : MonoBehaviour
{

	/// <summary>
	/// Set from PlayerPrefs in Awake, set true when player 2 joins, and cleared when the last life
	/// is lost. Drawing, energy drain, UFO targeting and warping all test these flags.
	/// </summary>
	public bool player1Active = false;
	public int player1Score;
	public int player1Lives = 0;
	/// <summary>
	/// Star, shield, cannon and smart bomb counts are drawn by using the count as an index into the
	/// ten digit textures, so they have to stay between 0 and 9.
	/// </summary>
	public int player1Stars = 0;
	/// <summary>
	/// Energy runs from 0 up to maxBatteryEnergy. When it is no longer above 0, HandleEnergyLoss
	/// takes a life.
	/// </summary>
	public float player1Energy = 100.0f;
	public int player1Shields = 0;
	public int player1Cannons = 0;
	public int player1Smarts=0;
	public int player1BonusScore = 0;
	//for player 1
	public int p1_gun_rot_level = 0;
	public int p1_tank_spd = 0;
	public int p1_shot_rng_level = 0;
	public int p1_shot_pwr_level = 0;
	//---
	
	public bool player2Active = false;
	public int player2Score;
	public int player2Lives = 0;
	public int player2Stars = 0;
	public float player2Energy = 100.0f;
	public int player2Shields = 0; 
	public int player2Cannons = 0;
	public int player2Smarts=0;
	public int player2BonusScore = 0;
	//for player 2
	public int p2_gun_rot_level = 0;
	public int p2_tank_spd = 0;
	public int p2_shot_rng_level = 0;
	public int p2_shot_pwr_level = 0;
	//---

	public bool countDownEnergy=true;
	/// <summary>
	/// Set by CheckBlueLevelEnd and never cleared in this component, so controls and energy drain
	/// stay frozen until the next scene loads.
	/// </summary>
	bool level_is_ending=false;

	/// <summary>
	/// A battery adds 25 energy, capped at maxBatteryEnergy. At the default drain of 0.5 per
	/// second, a full 100 lasts 200 seconds of unpaused play.
	/// </summary>
	public float energyPerBattery = 25.00f;
	public float maxBatteryEnergy=100.0f;
	public float countDownEnergyPerSec=0.5f;
	/// <summary>
	/// A cap of 9 keeps the star count inside the ten digit textures that DrawPlayer1PanelNumbers
	/// and DrawPlayer2PanelNumbers index with it.
	/// </summary>
	public int maxStarsCollected=9;
	/// <summary>
	/// UpdateUiDisplay reads indices 0 to 4: three fill levels and two alternating low-energy
	/// images.
	/// </summary>
	public Texture[] ListOfBatteryStateTextures;

	//burst handling

	public GameObject shieldBurstSpawn;
	public GameObject cannonBombBurstSpawn;
	public GameObject smartBombBurstSpawn;

	//enemy tank damage

	float bulletDamage=0.0f;
	float bulletDamageWithShield=0.0f;

	float mineDamage=0.0f;
	float mineDamageWithShield=0.0f;
	
	float teslaDamagePerSec=0.0f;
	
	public bool blueKeyCollected=false;

	public GameObject smallExplosion;
	public GameObject largeExplosion;

	public AudioClip shotSoundEffect;



	//predefined score values
	int scoreEnemyTurret=50;
	int scoreStaticEnemyTank=100;
	int scoreEnemyTank=200;
	int scoreQuestionMark=25;
	int scoreBossSpiralEyeMark=500;	
	
	//score prefabs
	
	public GameObject score50Gobj;
	public GameObject score100Gobj;
	public GameObject score200Gobj;
	public GameObject score500Gobj;
	
	/// <summary>
	/// Passed to SetShooterID on each UFO bomb so the collision handler can tell UFO bombs from
	/// player shots.
	/// </summary>
	int enemyUfoID=4;
	bool ufoActive=false;
	float ufoLifetime=0.0f;
	GameObject ufoInstance;
	
	/// <summary>
	/// The UFO cycles MOVETOPOS, then ACQUIRE, then SHOOT, then back to MOVETOPOS. FLOATOFF is
	/// entered only when its lifetime runs out.
	/// </summary>
	int UFO_STATE_MOVETOPOS=0;

	int UFO_STATE_ACQUIRE=1;
	
	int UFO_STATE_SHOOT=2;
	
	int UFO_STATE_FLOATOFF=3;
	
	/// <summary>
	/// Starts at UFO_STATE_MOVETOPOS. LaunchUfo sets it again for each new UFO.
	/// </summary>
	int currUfoState=0;
	
	/// <summary>
	/// Current UFO speed in units per second. HandleUfo raises it by ufoAccelPerSec on each frame,
	/// up to ufoMaxVelocityPerSec, and resets it at each state change that needs a fresh start.
	/// </summary>
	float ufoVelocityPerSec=0.0f;
	float ufoMaxVelocityPerSec=0.0f;
	float ufoAccelPerSec=0.0f;
	Vector3 ufoMoveTarget;
    /// <summary>
    /// Fixed flying height. CalcUfoMoveToPosition keeps targets at this height, and FLOATOFF aims
    /// 15 units above it.
    /// </summary>
    float ufoHeight=2.5f;
	/// <summary>
	/// Seconds spent in the current UFO state. HandleUfo adds deltaTime while the UFO's lifetime
	/// remains and clears it on each transition.
	/// </summary>
	float ufoStateChangeMark=0.0f;
	
	/// <summary>
	/// Seconds from launch until the UFO switches to FLOATOFF.
	/// </summary>
	float ufoLifeDuration=15.0f;
	
	//ufo attack bomb parms
	public GameObject gobjUfo;
	public GameObject gobjUfoBomb;
	
	/// <summary>
	/// Both bomb values are derived from currLevel in Start. Each bomb starts at bombAcceleration
	/// speed and gains that much more on each frame, up to bombMaxVelocity.
	/// </summary>
	float bombAcceleration=0.0f;
	
	float bombMaxVelocity=0.0f;
	
	/// <summary>
	/// Each UFO bomb slot belongs to one player: slot 1 is aimed at player 1 and slot 2 at player
	/// 2. A new bomb is fired at a player only while that player's slot is free.
	/// </summary>
	bool ufoBomb1Active=false;
	
	GameObject ufoBomb1Gobj;
	
	Vector3 ufoBomb1Pos;
	
	float ufoBomb1Speed=0.0f;

	bool ufoBomb2Active=false;

	GameObject ufoBomb2Gobj;
	
	Vector3 ufoBomb2Pos;
	
	float ufoBomb2Speed=0.0f;
	
	//End of level gate
	GameObject blueExitGobj;
	
	//GUI-Vars

	GUITexture blueKeyGuiTex;
	
	GUITexture player1Battery;
	
	GUITexture player1Star;
	
	GUITexture player2Battery;
	
	GUITexture player2Star;
	
	GUIText player1ScoreText;
	
	GUIText player1EnergyText;
	
	GUIText player1StarText;
	
	GUIText player2ScoreText;
	
	GUITexture player2JoinTexture;
	
	GUIText player2EnergyText;
	
	GUIText player2StarText;
	
	GUITexture levelCompleteTexture;
	
	GUITexture levelTexture;
	
	//players display
	GUITexture player1Texture;
	
	GUITexture player2Texture;
	
	GameObject player1Gobj;
	
	GameObject player1Spawn;
	
	GameObject player2Gobj;
	
	GameObject player2Spawn;
	
	//panel textures
	GUITexture player1ScoreBoard;
	
	GUITexture player1HealthBoard;
	
	GUITexture player2ScoreBoard;
	
	GUITexture player2HealthBoard;

	//audio
    
    public AudioClip batteryPickupSoundEffect;
    public AudioClip starPickupSoundEffect;	
	public AudioClip questionMarkPickupSoundEffect;
	
	public AudioClip barrierHitSoundEffect;
	public AudioClip playerHitSoundEffect;
	public AudioClip mineHitSoundEffect;
	public AudioClip playerDieSoundEffect;
	public AudioClip enemyFiringSoundEffect;
	
	public AudioClip hurrayMsg;
	
	/*##################################  LEVEL/UI */

	public int currLevel=0;	
	/// <summary>
	/// Awake loads currLevel and keeps this copy. CheckBlueLevelEnd increments currLevel but not
	/// the copy, so the level digits, the music choice and level generation keep using the level
	/// that was loaded.
	/// </summary>
	int copyOfCurrLevel=0;
	int maxLevels=5;
	
	GUIText levelNrText;

	public Texture[] ListOfLevelFontNumbers;

	public Texture[] ListOfScoreFontNumbers;

	public Texture[] ListOfBatteryFontNumbers;
	public Texture playerLifeIcon;

	Camera gameCamera;
	
	//texts associated with panel images go here
	GUIText pl1BonusText;
	GUIText pl2BonusText;
	
	/// <summary>
	/// elapsedTime grows only while the game is neither paused nor ending. Energy drain waits until
	/// it passes freezeEnergyDuration, two seconds by default.
	/// </summary>
	float startTime=0.0f;
	float freezeEnergyDuration=2.0f;
	float elapsedTime=0.0f;
	
	/// <summary>
	/// Recomputed by Update together with countDownEnergy.
	/// </summary>
	public bool freezeControls;
	
	public bool isGamePaused=false;
	
	/// <summary>
	/// True while a warp coroutine waits. Update ignores the start and bomb buttons during that
	/// time.
	/// </summary>
	public bool isWarping=false;

	bool isPlayer1SmartBombing=false;
	#pragma warning disable 0649
	public GameObject player1SmartBomb;
	#pragma warning restore 0649
	bool isPlayer2SmartBombing=false;
	#pragma warning disable 0649
	public GameObject player2SmartBomb;
	#pragma warning restore 0649
	/// <summary>
	/// Enemies within 8 units of the tank, measured centre to centre, are targeted by a smart bomb.
	/// </summary>
	float playerSmartBombRange=8.0f;
	
	bool isPlayer1CannonBombing=false; //single launch mode for now
	#pragma warning disable 0649
	public GameObject player1CannonBomb;
	#pragma warning restore 0649
	bool isPlayer2CannonBombing=false; //single launch mode for now
	#pragma warning disable 0649
	public GameObject player2CannonBomb;
	#pragma warning restore 0649
	/// <summary>
	/// These two arrays run in parallel: entry i of scoreLifetimes holds the seconds that popup i
	/// has been shown. DisplayScore pushes to both and HandleScores removes from both at the same
	/// index.
	/// </summary>
	UnityScript.Lang.Array scoreGameObjects=new UnityScript.Lang.Array(); //keep track of all the score texts springing out of enemies being destroyed
	UnityScript.Lang.Array scoreLifetimes=new UnityScript.Lang.Array();	//corresponding counters to keep track of when to remove the score on screen
	
	float scoreMaxLifetimeSecs=5.0f;

	//General ref to other component and gameobject containers
	
	HandleGamePlaythroughGuid2 handleGamePlaythroughGuidComponent2;
	
	HandleGateOpening handleGateOpeningComponent;

	#pragma warning disable 0414
	ControlPlayerTankPhysics player1ControlPlayerTankPhysicsComponent; 
	#pragma warning restore 0414
	#pragma warning disable 0414
	ControlPlayerTankPhysics player2ControlPlayerTankPhysicsComponent;
	#pragma warning restore 0414
	
	#pragma warning disable 0414
	HandleBulletCollision ufo1HandleBulletCollisionComponent;  
	#pragma warning restore 0414
	#pragma warning disable 0414
	HandleBulletCollision ufo2HandleBulletCollisionComponent;
	#pragma warning restore 0414
	
	/// <summary>
	/// Stored each Update so HandleTeslaComplexDamage, called from other components without a
	/// delta, can scale damage per second.
	/// </summary>
	float currDelta;
	
	HandlePauseScreenUI pauseComponent;
	
	public AudioClip[] musicPieces;
	/// <summary>
	/// Tracks whether Update has started the music, so Play and Stop run only when the pause menu's
	/// music setting changes.
	/// </summary>
	public bool isMusicPlaying=false;

	/// <summary>
	/// Runs before Start on this object, so the level number and player data are in place when
	/// Start derives damage, upgrade factors and music from them.
	/// </summary>
	public virtual void Awake ()
	{
		// Must come first: BuildNewParametricLevel passes copyOfCurrLevel, which this call sets.
		LoadLevelNumber();
		// Level 1 is played as the scene is built. From level 2 on, the generator receives the
		// level number.
		if(copyOfCurrLevel>1)
			BuildNewParametricLevel();
		LoadPlayersData();
		
		handleGamePlaythroughGuidComponent2=(HandleGamePlaythroughGuid2)this.gameObject.GetComponent( typeof(HandleGamePlaythroughGuid2) );	
	}
	// Use this for initialization
	public virtual void Start ()
	{
		// Each lookup below needs a scene object with exactly this name. GameObject.Find returns
		// null for a missing name, and the chained GetComponent call then throws.
		gameCamera = GameObject.Find("pfGameCamera").GetComponent("Camera") as Camera;
		pauseComponent=(HandlePauseScreenUI)this.gameObject.GetComponent(typeof(HandlePauseScreenUI));
		
		blueExitGobj = GameObject.Find("pfBlueLevelExit1");
		// The blue exit gate is optional. Without it, HandleBlueKeyPickup only sets
		// blueKeyCollected.
		if(blueExitGobj!=null)
			handleGateOpeningComponent=(HandleGateOpening)blueExitGobj.GetComponent( typeof(HandleGateOpening));
			
		blueKeyGuiTex=(GUITexture)(GameObject.Find("icon_blue_key")).GetComponent(typeof(GUITexture));
		
		player1ScoreText=(GUIText)(GameObject.Find("player1ScoreText")).GetComponent(typeof(GUIText));
		player1EnergyText=(GUIText)(GameObject.Find("player1EnergyText")).GetComponent(typeof(GUIText));
		player1StarText=(GUIText)(GameObject.Find("player1StarText")).GetComponent(typeof(GUIText));
		
		player2ScoreText=(GUIText)(GameObject.Find("player2ScoreText")).GetComponent(typeof(GUIText));
		player2JoinTexture=(GUITexture)(GameObject.Find("press_start_to_join_tex")).GetComponent(typeof(GUITexture));
		player2EnergyText=(GUIText)(GameObject.Find("player2EnergyText")).GetComponent(typeof(GUIText));
		player2StarText=(GUIText)(GameObject.Find("player2StarText")).GetComponent(typeof(GUIText));
		
		player1Battery=(GUITexture)(GameObject.Find("player1Battery")).GetComponent(typeof(GUITexture));
		player1Star=(GUITexture)(GameObject.Find("player1Star")).GetComponent(typeof(GUITexture));
		
		player2Battery=(GUITexture)(GameObject.Find("player2Battery")).GetComponent(typeof(GUITexture));
		player2Star=(GUITexture)(GameObject.Find("player2Star")).GetComponent(typeof(GUITexture));
		
		levelTexture=(GUITexture)(GameObject.Find("level_tex")).GetComponent(typeof(GUITexture));
		levelTexture.enabled=true;
		
		levelCompleteTexture=(GUITexture)(GameObject.Find("well_done_level_complete")).GetComponent(typeof(GUITexture));
		levelCompleteTexture.enabled=false;
		
		levelNrText=(GUIText)(GameObject.Find("LevelNr")).GetComponent(typeof(GUIText));
        // "D2" pads to two digits, so level 3 reads "03".
        levelNrText.text=currLevel.ToString("D2");

		//player to level init
		player1Texture=(GUITexture)(GameObject.Find("P1_texture")).GetComponent(typeof(GUITexture));
		player2Texture=(GUITexture)(GameObject.Find("P2_texture")).GetComponent(typeof(GUITexture));
		
		player1Gobj=GameObject.Find("pfBlueTank");
		player1ControlPlayerTankPhysicsComponent=(ControlPlayerTankPhysics)this.player1Gobj.GetComponent(typeof(ControlPlayerTankPhysics));
		
		player1Spawn=GameObject.Find("pfPlayer1LevelSpawn");
		
		player2Gobj=GameObject.Find("pfRedTank");
		
		// The red tank may be missing here. Update looks it up again once player 2 is active.
		if(player2Gobj!=null)
			player2ControlPlayerTankPhysicsComponent=(ControlPlayerTankPhysics)this.player2Gobj.GetComponent(typeof(ControlPlayerTankPhysics));
		player2Spawn=GameObject.Find("pfPlayer2LevelSpawn");

		
		pl1BonusText=(GUIText)(GameObject.Find("player1BonusScoreText")).GetComponent(typeof(GUIText));
		pl2BonusText=(GUIText)(GameObject.Find("player2BonusScoreText")).GetComponent(typeof(GUIText));
		
		GUITexture guiItemObj=null;

		player1ScoreBoard=(GUITexture)(GameObject.Find("P1_Balken_3_Score")).GetComponent(typeof(GUITexture));
		
		player1HealthBoard=(GUITexture)(GameObject.Find("P1_balken_2")).GetComponent(typeof(GUITexture));
		
		player2ScoreBoard=(GUITexture)(GameObject.Find("P2_Balken_3_Score")).GetComponent(typeof(GUITexture));
		
		player2HealthBoard=(GUITexture)(GameObject.Find("P2_balken_2")).GetComponent(typeof(GUITexture));
		
		guiItemObj=(GUITexture)(GameObject.Find("PLevel_balken")).GetComponent(typeof(GUITexture));
		guiItemObj.enabled=true;
		
		guiItemObj=(GUITexture)(GameObject.Find("mapFrame")).GetComponent(typeof(GUITexture));
		guiItemObj.enabled=true;
		
		guiItemObj=(GUITexture)(GameObject.Find("overheadMapGuiTexture")).GetComponent(typeof(GUITexture));
		
		guiItemObj.enabled=true;
		
		float newSpeedFactor;
		float newTurnFactor;
		float newBulletRangeFactor;
		
		// Speed gains 0.1 per upgrade level on top of 1.25. At the cap of 5 the factor is 1.25 +
		// 0.5 = 1.75, used for both speed arguments.
		newSpeedFactor=1.25f+p1_tank_spd*0.1f;
		// Turning also profits from shot power. With gun rotation 5 and shot power 5, the factor
		// is 1.25 + 1.0 + 0.75 = 3.0.
		newTurnFactor=1.25f+p1_gun_rot_level*0.2f+p1_shot_pwr_level*0.15f;
		
		player1ControlPlayerTankPhysicsComponent.SetSpeedFactors(newSpeedFactor,newSpeedFactor,newTurnFactor);
				
		// With range 5 and power 5, the factor is 1.25 + 0.5 + 0.75 = 2.5.
		newBulletRangeFactor=1.25f+p1_shot_rng_level*0.1f+p1_shot_pwr_level*0.15f;
		player1ControlPlayerTankPhysicsComponent.SetBulletRangeFactor(newBulletRangeFactor);
		
		newSpeedFactor=1.25f+p2_tank_spd*0.1f;
		newTurnFactor=1.25f+p2_gun_rot_level*0.2f+p2_shot_pwr_level*0.15f;
		
		player2ControlPlayerTankPhysicsComponent.SetSpeedFactors(newSpeedFactor,newSpeedFactor,newTurnFactor);
				
		newBulletRangeFactor=1.25f+p2_shot_rng_level*0.1f+p2_shot_pwr_level*0.15f;
		player2ControlPlayerTankPhysicsComponent.SetBulletRangeFactor(newBulletRangeFactor);
		
		// Spawning comes after the factors are set, so the tanks appear with their upgrades
		// applied.
		SpawnPlayersAtStart();
		// Energy is not saved between levels, so each level starts both players at 100.
		player1Energy=100.0f;
		player2Energy=100.0f;
		//Init bonus score
		ResetPlayersBonusScore();
		
		
		//The level dependent score vals
		
		bulletDamage=15.0f+(currLevel*3.3f/maxLevels); 
		bulletDamageWithShield=2.5f+(currLevel*0.4f/maxLevels);
		
		mineDamage=25.0f+(currLevel*5.5f/maxLevels);
		mineDamageWithShield=5.0f+(currLevel*1.1f/maxLevels);
		
		// This rate is not divided by maxLevels: level 1 gives 9.4 per second and level 5 gives
		// 27.0.
		teslaDamagePerSec=5.0f+(currLevel*4.4f); 

		// At level 1 a bomb accelerates by 0.25 + 0.4 = 0.65 per frame up to 3.0 + 0.6 = 3.6. At
		// level 5 the values are 2.25 and 6.0.
		bombAcceleration=0.25f+currLevel*(2.0f/maxLevels);
		bombMaxVelocity =3.0f+currLevel*(3.0f/maxLevels); 
		
		// The UFO speeds up slightly with the level: top speed 4.08 and acceleration 1.02 at level
		// 1.
		ufoMaxVelocityPerSec=4.0f+currLevel*(0.4f/maxLevels);
		ufoAccelPerSec=1.0f+currLevel*(0.1f/maxLevels);

		startTime=Time.time;
		
		//AUDIO
		//music/sfx init
		

		//one track per level and make up to max level then repeat the track if the max is reached
		int musicArrSize=musicPieces.Length;
		// Tracks repeat once the list runs out. With two tracks, level 3 gives (3 - 1) % 2 = 0,
		// the first track again. An empty list would divide by zero.
		int arrNr=(copyOfCurrLevel-1)%musicArrSize;
		
		GetComponent<AudioSource>().clip=musicPieces[arrNr];
	}
	
	// Update is called once per frame
	public virtual void Update ()
	{
		
		//Auto reconnect player 2
		if(player2Active==true && player2Gobj==null)
		{
			player2Gobj=GameObject.Find("pfRedTank");
			
			player2ControlPlayerTankPhysicsComponent=(ControlPlayerTankPhysics)this.player2Gobj.GetComponent(typeof(ControlPlayerTankPhysics));
		}
		
		
		// Copied to a field so HandleTeslaComplexDamage, which has no delta of its own, can use
		// this frame's value.
		currDelta=Time.deltaTime;
		
		// Pausing or ending the level freezes controls and stops the energy countdown. The clock
		// that delays energy loss also advances only while running.
		if(isGamePaused==false && level_is_ending==false)
		{
			countDownEnergy=true;
		
			freezeControls=false;
			elapsedTime+=currDelta;
		}
		else
		{
			countDownEnergy=false;
			freezeControls=true;
		}
		
		// During a warp coroutine, no pause, join or bomb input is accepted.
		if(isWarping==false)
		{
			// Only sets the pause flag. Within this component nothing sets it back to false.
			if(cInput.GetButtonUp("P1_Start"))
			{	
				isGamePaused=true;
			}
			// Joining resets player 2's saved data and spawns the tank next to player 1 if player
			// 1 is active.
			if(cInput.GetButtonUp("P2_Start") && player2Active==false)
			{	
				player2Active=true;
				SpawnPlayer(2);
				handleGamePlaythroughGuidComponent2.ReportPlayer2Spawn();
			}
			
			// A smart bomb needs stock and no smart bomb of the same player still running.
			// PlayerStartedSmartbomb and PlayerEndedSmartbomb manage that flag and are called from
			// outside this component.
			if(cInput.GetButtonUp("P1_FireSmartBomb") && isPlayer1SmartBombing==false && player1Smarts>0)
			{
				player1Smarts--;
				if(GetGlobalSfxSetting()){
                    GetComponent<AudioSource>().volume=GetGlobalSfxVolume();
                    GetComponent<AudioSource>().PlayOneShot(shotSoundEffect);
					}
				
				// The bombs are aimed from the tank's current position.
				SmartBombEnemyTargets(1,player1SmartBomb,player1Gobj.transform,playerSmartBombRange);

			}
			if(cInput.GetButtonUp("P2_FireSmartBomb") && isPlayer2SmartBombing==false && player2Smarts>0)
			{
				
				player2Smarts--;
				if(GetGlobalSfxSetting()){
                    GetComponent<AudioSource>().volume=GetGlobalSfxVolume();
                    GetComponent<AudioSource>().PlayOneShot(shotSoundEffect);
					}
				SmartBombEnemyTargets(2,player2SmartBomb,player2Gobj.transform,playerSmartBombRange);
			}
			
			
			Transform launchTransform;
			//cannon bomb throw
			if(cInput.GetButtonUp("P1_FireCannonBomb") && isPlayer1CannonBombing==false && player1Cannons>0)
			{
				// The count drops before the bomb is created, and it drops even if the prefab has
				// no HandleCannonBomb script.
				player1Cannons--;
				if(GetGlobalSfxSetting()){
                    GetComponent<AudioSource>().volume=GetGlobalSfxVolume();
                    GetComponent<AudioSource>().PlayOneShot(shotSoundEffect);
					}
				// The cannon bomb starts at the turret tip and takes its orientation, so it flies
				// where the turret points.
				launchTransform=player1ControlPlayerTankPhysicsComponent.GetTurretTip();
				LaunchCannonBomb(1,launchTransform,player1CannonBomb);

			}
			if(cInput.GetButtonUp("P2_FireCannonBomb") && isPlayer2CannonBombing==false && player2Cannons>0)
			{
				player2Cannons--;
				if(GetGlobalSfxSetting()){
                    GetComponent<AudioSource>().volume=GetGlobalSfxVolume();
                    GetComponent<AudioSource>().PlayOneShot(shotSoundEffect);
					}
				
				launchTransform=player2ControlPlayerTankPhysicsComponent.GetTurretTip();
				LaunchCannonBomb(2,launchTransform,player2CannonBomb);
			}
		}
		
		// Score popup aging, HUD refresh, the UFO and the energy drain all stop while paused.
		// OnGUI keeps drawing the numbers.
		if(isGamePaused==false){
			HandleScores(currDelta);
			UpdatePlayerDisplay();
			UpdateUiDisplay();
			HandleUfo(currDelta);
		
			// A new HandleEnergyLoss coroutine starts on each unpaused frame once two seconds have
			// passed. Each call drains one frame's worth and finishes unless a final death makes
			// it wait.
			if(elapsedTime>freezeEnergyDuration)
				StartCoroutine(HandleEnergyLoss(currDelta));			

			// A tank that drops below y = -0.5 has left the playfield and is put back on a spawn
			// point.
			if(player1Active){
				if(player1Gobj.transform.position.y<-0.5f)
					EmergencyRepositionPlayer(1);
				}
			if(player2Active){
				if(player2Gobj.transform.position.y<-0.5f)
					EmergencyRepositionPlayer(2);
				}
		}
		
		//BG-Music
		if(GetGlobalMusicSetting() && isMusicPlaying==false)
		{
			// The music volume is set only when playback starts, while the sound effects set the
			// shared AudioSource volume again before each one-shot.
			isMusicPlaying=true;
            GetComponent<AudioSource>().volume=GetGlobalMusicVolume();
            GetComponent<AudioSource>().Play();
		}
		else if(GetGlobalMusicSetting()==false && isMusicPlaying==true)
		{
			isMusicPlaying=false;
            GetComponent<AudioSource>().Stop();
		}
	}
	/// <summary>
	/// OnGUI can run several times per frame. The digit textures are drawn in each pass because
	/// nothing persists between GUI events.
	/// </summary>
	public virtual void OnGUI ()
	{
		DrawLevelNumber();
		
		if(player1Active)
		{
			DrawScores(player1Score,player1ScoreText);

			// The bonus appears next to the score only while there is an unbanked bonus.
			if(player1BonusScore>0)
				DrawBonusScores(player1BonusScore,pl1BonusText);
			
			DrawPlayer1PanelNumbers();
		}
		if(player2Active)
		{
			DrawScores(player2Score,player2ScoreText);
			
			if(player2BonusScore>0)
				DrawBonusScores(player2BonusScore,pl2BonusText);
			
			DrawPlayer2PanelNumbers();
		}

	 }

	/// <summary>
	/// Finds the parametric level generator by name and starts it with the loaded level. A missing
	/// object is logged, and an object without PLGen_Script is skipped without a message.
	/// </summary>
	public virtual void BuildNewParametricLevel()
	{

		GameObject gobj=GameObject.Find("pfPLG_GameObject");
		
		if(gobj){
			
			PLGen_Script plgComponent=(PLGen_Script)gobj.GetComponent(typeof(PLGen_Script));
			
			if(plgComponent!=null)
				plgComponent.StartGenerate(copyOfCurrLevel);
		}
		else
			Debug.Log("PLG/Generate NOT found pfPLG_GameObject.");
	}	
	 
	 /// <summary>
	 /// Draws the loaded level as two digit textures. Level 3 gives lvl_1 = 0 and lvl_2 = 3, shown
	 /// as "03". The level stays between 1 and 5, so both indices stay within the digit textures.
	 /// </summary>
	 public virtual void DrawLevelNumber ()
	 {
	 
		Texture texTmp=null;
		int[] xyCoords=new int[2];
		
	 	int lvl_1=copyOfCurrLevel/10;
	 	int lvl_2=copyOfCurrLevel%10;
		
		// A GUIText position is in viewport units with its origin at the bottom left, while GUI
		// drawing has its origin at the top left. x is scaled directly, and y is flipped with 1 -
		// y before scaling to pixels.
		xyCoords[0]=(int)(levelNrText.transform.position.x*gameCamera.pixelWidth+levelNrText.pixelOffset.x);
		xyCoords[1]=(int)((1-levelNrText.transform.position.y)*gameCamera.pixelHeight-levelNrText.pixelOffset.y);
		
		texTmp=ListOfLevelFontNumbers[lvl_1];
		
		Graphics.DrawTexture(new Rect(xyCoords[0],xyCoords[1],texTmp.width,texTmp.height),texTmp);
		
		xyCoords[0]+=texTmp.width; //advance to the right for next char texture
		
		texTmp=ListOfLevelFontNumbers[lvl_2];
		
		Graphics.DrawTexture(new Rect(xyCoords[0],xyCoords[1],texTmp.width,texTmp.height),texTmp);
	 }
	 
	   /// <summary>
	   /// Draws a score as five digit textures from left to right, each placed after the previous
	   /// one's width. 12345 splits into 1, 2, 3, 4 and 5, and 250 shows as 00250.
	   /// </summary>
	   public virtual void DrawScores (int score,GUIText anchor)
	   {
		Texture texTmp=null;
		int[] xyCoords=new int[2];
		int scoreVal=score;
			
		// Negative scores are drawn as 00000.
		if(scoreVal<0)
			scoreVal=0;
			
	 	// Each step takes the leading digit and keeps the remainder: 12345 gives 1 and leaves
	 	// 2345, then 2 and 345, and so on.
	 	int score_10000=scoreVal/10000;
		scoreVal=scoreVal-(scoreVal/10000)*10000;
	 
	 	int score_01000=scoreVal/1000;
		scoreVal=scoreVal-(scoreVal/1000)*1000;
	 
	 	
			int score_00100=scoreVal/100;
		scoreVal=scoreVal-(scoreVal/100)*100;   
	 
	 
	 	int score_00010=scoreVal/10;
		int score_00001=scoreVal%10;

			
		xyCoords[0]=(int)(anchor.transform.position.x*gameCamera.pixelWidth+anchor.pixelOffset.x);
		xyCoords[1]=(int)((1-anchor.transform.position.y)*gameCamera.pixelHeight-anchor.pixelOffset.y);
		
		texTmp=ListOfScoreFontNumbers[score_10000];
		
		Graphics.DrawTexture(new Rect(xyCoords[0],xyCoords[1],texTmp.width,texTmp.height),texTmp);
		
		xyCoords[0]+=texTmp.width; //advance to the right for next char texture
		
		texTmp=ListOfScoreFontNumbers[score_01000];
		
		Graphics.DrawTexture(new Rect(xyCoords[0],xyCoords[1],texTmp.width,texTmp.height),texTmp);
		
		xyCoords[0]+=texTmp.width;
		
		texTmp=ListOfScoreFontNumbers[score_00100];
		
		Graphics.DrawTexture(new Rect(xyCoords[0],xyCoords[1],texTmp.width,texTmp.height),texTmp);
		
		xyCoords[0]+=texTmp.width;
		
		texTmp=ListOfScoreFontNumbers[score_00010];
		
		Graphics.DrawTexture(new Rect(xyCoords[0],xyCoords[1],texTmp.width,texTmp.height),texTmp);
		
		xyCoords[0]+=texTmp.width;
		
		texTmp=ListOfScoreFontNumbers[score_00001];
		
		Graphics.DrawTexture(new Rect(xyCoords[0],xyCoords[1],texTmp.width,texTmp.height),texTmp);
		
		xyCoords[0]+=texTmp.width;
		
	 }
	 
	   /// <summary>
	   /// Draws a plus sign, texture 10, followed by four digits. A bonus of 250 appears as +0250.
	   /// </summary>
	   public virtual void DrawBonusScores (int score,GUIText anchor)
	   {
		Texture texTmp=null;
		int[] xyCoords=new int[2];
		int scoreVal=score;
			
		if(scoreVal<0)
			scoreVal=0;
			

		int score_01000=scoreVal/1000;
		scoreVal=scoreVal-(scoreVal/1000)*1000;
	 
	 	
		int score_00100=scoreVal/100;
		scoreVal=scoreVal-(scoreVal/100)*100;   
	 
	 
	 	int score_00010=scoreVal/10;
		int score_00001=scoreVal%10;

			
		xyCoords[0]=(int)(anchor.transform.position.x*gameCamera.pixelWidth+anchor.pixelOffset.x);
		xyCoords[1]=(int)((1-anchor.transform.position.y)*gameCamera.pixelHeight-anchor.pixelOffset.y);
		
		texTmp=ListOfScoreFontNumbers[10]; //show plus separator symbol
		
		Graphics.DrawTexture(new Rect(xyCoords[0],xyCoords[1],texTmp.width,texTmp.height),texTmp);
		
		xyCoords[0]+=texTmp.width; //advance to the right for next char texture
		
		texTmp=ListOfScoreFontNumbers[score_01000];
		
		Graphics.DrawTexture(new Rect(xyCoords[0],xyCoords[1],texTmp.width,texTmp.height),texTmp);
		
		xyCoords[0]+=texTmp.width;
		
		texTmp=ListOfScoreFontNumbers[score_00100];
		
		Graphics.DrawTexture(new Rect(xyCoords[0],xyCoords[1],texTmp.width,texTmp.height),texTmp);
		
		xyCoords[0]+=texTmp.width;
		
		texTmp=ListOfScoreFontNumbers[score_00010];
		
		Graphics.DrawTexture(new Rect(xyCoords[0],xyCoords[1],texTmp.width,texTmp.height),texTmp);
		
		xyCoords[0]+=texTmp.width;
		
		texTmp=ListOfScoreFontNumbers[score_00001];
		
		Graphics.DrawTexture(new Rect(xyCoords[0],xyCoords[1],texTmp.width,texTmp.height),texTmp);
		
		xyCoords[0]+=texTmp.width;
		
	 }
	 
	 /// <summary>
	 /// Draws player 1's energy percentage, star, shield, smart bomb and cannon counts, and the
	 /// remaining lives as a row of icons.
	 /// </summary>
	 public virtual void DrawPlayer1PanelNumbers ()
	 {
	 
		Texture texTmp=null;
		int[] xyCoords=new int[2];
		
		// The float is truncated, so 57.8 energy shows as 57.
		int scoreVal=(int)player1Energy; //energy lvl

		if(scoreVal<0)
			scoreVal=0;
			
	 	int score_100=scoreVal/100;
		scoreVal-=(scoreVal/100)*100;
		
		int score_010=scoreVal/10;
		int score_001=scoreVal%10;
		
		//Energy lvl

		//--
		xyCoords[0]=(int)(player1EnergyText.transform.position.x*gameCamera.pixelWidth+player1EnergyText.pixelOffset.x);
		// Subtracting the digit height places the digits above the anchor point instead of below
		// it.
		xyCoords[1]=(int)((1-player1EnergyText.transform.position.y)*gameCamera.pixelHeight-player1EnergyText.pixelOffset.y-ListOfBatteryFontNumbers[0].height);
		
		// Leading digits are skipped and the cursor moves only for a drawn digit, so 100 shows as
		// "100%", 57 as "57%" and 7 as "7%", all starting at the anchor.
		if(player1Energy>=100)
		{
			texTmp=ListOfBatteryFontNumbers[score_100];
			Graphics.DrawTexture(new Rect(xyCoords[0],xyCoords[1],texTmp.width,texTmp.height),texTmp);
			xyCoords[0]+=texTmp.width; //advance to the right for next char texture
		}
		
		if(player1Energy>=10)
		{
			texTmp=ListOfBatteryFontNumbers[score_010];
			Graphics.DrawTexture(new Rect(xyCoords[0],xyCoords[1],texTmp.width,texTmp.height),texTmp);
			xyCoords[0]+=texTmp.width;
		}
		
		texTmp=ListOfBatteryFontNumbers[score_001];
		Graphics.DrawTexture(new Rect(xyCoords[0],xyCoords[1],texTmp.width,texTmp.height),texTmp);

		xyCoords[0]+=texTmp.width;
		
		texTmp=ListOfBatteryFontNumbers[10]; //show '%' symbol
		Graphics.DrawTexture(new Rect(xyCoords[0],xyCoords[1],texTmp.width,texTmp.height),texTmp);
		
		//Stars count
		//--
		xyCoords[0]=(int)(player1StarText.transform.position.x*gameCamera.pixelWidth+player1StarText.pixelOffset.x);
		xyCoords[1]=(int)((1-player1StarText.transform.position.y)*gameCamera.pixelHeight-player1StarText.pixelOffset.y-ListOfBatteryFontNumbers[0].height);
		
		// Each count is the digit index, so it must stay within 0 to 9. LoadPlayersData caps
		// loaded values at 9.
		texTmp=ListOfBatteryFontNumbers[player1Stars];
		Graphics.DrawTexture(new Rect(xyCoords[0],xyCoords[1],texTmp.width,texTmp.height),texTmp);
		
		//Force field count
		//--
		GUIText gtmp;
		// These anchors are looked up by name on each draw call instead of being cached in Start.
		gtmp=(GUIText)(GameObject.Find("player1ShieldText")).GetComponent(typeof(GUIText));
		
		xyCoords[0]=(int)(gtmp.transform.position.x*gameCamera.pixelWidth+gtmp.pixelOffset.x);
		xyCoords[1]=(int)((1-gtmp.transform.position.y)*gameCamera.pixelHeight-gtmp.pixelOffset.y-ListOfBatteryFontNumbers[0].height);
		
		texTmp=ListOfBatteryFontNumbers[player1Shields];
		Graphics.DrawTexture(new Rect(xyCoords[0],xyCoords[1],texTmp.width,texTmp.height),texTmp);
		
		gtmp=(GUIText)(GameObject.Find("pl1_nos_smarts")).GetComponent(typeof(GUIText));
		xyCoords[0]=(int)(gtmp.transform.position.x*gameCamera.pixelWidth+gtmp.pixelOffset.x);
		xyCoords[1]=(int)((1-gtmp.transform.position.y)*gameCamera.pixelHeight-gtmp.pixelOffset.y-ListOfBatteryFontNumbers[0].height);
		
		texTmp=ListOfBatteryFontNumbers[player1Smarts];
		Graphics.DrawTexture(new Rect(xyCoords[0],xyCoords[1],texTmp.width,texTmp.height),texTmp);
		
		gtmp=(GUIText)(GameObject.Find("pl1_nos_cannons")).GetComponent(typeof(GUIText));
		xyCoords[0]=(int)(gtmp.transform.position.x*gameCamera.pixelWidth+gtmp.pixelOffset.x);
		xyCoords[1]=(int)((1-gtmp.transform.position.y)*gameCamera.pixelHeight-gtmp.pixelOffset.y-ListOfBatteryFontNumbers[0].height);
		
		texTmp=ListOfBatteryFontNumbers[player1Cannons];
		Graphics.DrawTexture(new Rect(xyCoords[0],xyCoords[1],texTmp.width,texTmp.height),texTmp);
		
		//player remaining icons
		var plItems=GameObject.Find("p1_lives_icons");
	
		GUITexture gtypl;
		gtypl=plItems.GetComponent(typeof(GUITexture)) as GUITexture;
		
		// This anchor is a GUITexture, so its pixelInset serves as the offset, and the icon height
		// lifts the row above the anchor.
		xyCoords[0]=(int)(gtypl.transform.position.x*gameCamera.pixelWidth+gtypl.pixelInset.x);
		xyCoords[1]=(int)((1-gtypl.transform.position.y)*gameCamera.pixelHeight-gtypl.pixelInset.y-this.playerLifeIcon.height);

		// Icons step right by the icon width minus 2 pixels, so neighbours overlap by two pixels.
		// A 16-pixel icon gives steps of 14.
		for (int i=0;i<player1Lives;i++)
	        Graphics.DrawTexture(new Rect(xyCoords[0]+(i)*(this.playerLifeIcon.width-2),xyCoords[1],this.playerLifeIcon.width,this.playerLifeIcon.height),this.playerLifeIcon);

	 }

	 /// <summary>
	 /// Mirrors DrawPlayer1PanelNumbers for player 2, with two differences in layout: the energy
	 /// digits keep fixed columns, and the lives icons grow to the left.
	 /// </summary>
	 public virtual void DrawPlayer2PanelNumbers ()
	 {
	 
		Texture texTmp=null;
		int[] xyCoords=new int[2];
		
		int scoreVal=(int)player2Energy; //energy lvl

		if(scoreVal<0)
			scoreVal=0;
			
	 	int score_100=scoreVal/100;
		scoreVal-=(scoreVal/100)*100;
		
	 	int score_010=scoreVal/10;
		int score_001=scoreVal%10;
		
		//Energy lvl
		
		//--
		xyCoords[0]=(int)(player2EnergyText.transform.position.x*gameCamera.pixelWidth+player2EnergyText.pixelOffset.x);
		xyCoords[1]=(int)((1-player2EnergyText.transform.position.y)*gameCamera.pixelHeight-player2EnergyText.pixelOffset.y-ListOfBatteryFontNumbers[0].height);
		
		texTmp=ListOfBatteryFontNumbers[score_100];
		if(player2Energy>=100)
			Graphics.DrawTexture(new Rect(xyCoords[0],xyCoords[1],texTmp.width,texTmp.height),texTmp);
		
		// Unlike player 1's panel, the cursor advances even when a leading digit is not drawn. An
		// energy of 7 leaves two empty slots before "7%", so the percent sign stays in one place.
		xyCoords[0]+=texTmp.width; //advance to the right for next char texture
		
		texTmp=ListOfBatteryFontNumbers[score_010];
		if(player2Energy>=10)
			Graphics.DrawTexture(new Rect(xyCoords[0],xyCoords[1],texTmp.width,texTmp.height),texTmp);
		
		xyCoords[0]+=texTmp.width;
		
		texTmp=ListOfBatteryFontNumbers[score_001];
		Graphics.DrawTexture(new Rect(xyCoords[0],xyCoords[1],texTmp.width,texTmp.height),texTmp);
		
		xyCoords[0]+=texTmp.width;
		
		texTmp=ListOfBatteryFontNumbers[10]; //show '%' symbol
		Graphics.DrawTexture(new Rect(xyCoords[0],xyCoords[1],texTmp.width,texTmp.height),texTmp);
		
		
		//Stars count
		//--
		xyCoords[0]=(int)(player2StarText.transform.position.x*gameCamera.pixelWidth+player2StarText.pixelOffset.x);
		xyCoords[1]=(int)((1-player2StarText.transform.position.y)*gameCamera.pixelHeight-player2StarText.pixelOffset.y-ListOfBatteryFontNumbers[0].height);
		
		texTmp=ListOfBatteryFontNumbers[player2Stars];
		Graphics.DrawTexture(new Rect(xyCoords[0],xyCoords[1],texTmp.width,texTmp.height),texTmp);
		
		//Force field count
		//--
		GUIText gtmp;
		gtmp=(GUIText)(GameObject.Find("player2ShieldText")).GetComponent(typeof(GUIText));
		
		xyCoords[0]=(int)(gtmp.transform.position.x*gameCamera.pixelWidth+gtmp.pixelOffset.x);
		xyCoords[1]=(int)((1-gtmp.transform.position.y)*gameCamera.pixelHeight-gtmp.pixelOffset.y-ListOfBatteryFontNumbers[0].height);
		
		texTmp=ListOfBatteryFontNumbers[player2Shields];
		Graphics.DrawTexture(new Rect(xyCoords[0],xyCoords[1],texTmp.width,texTmp.height),texTmp);
		
		gtmp=(GUIText)(GameObject.Find("pl2_nos_smarts")).GetComponent(typeof(GUIText));
		xyCoords[0]=(int)(gtmp.transform.position.x*gameCamera.pixelWidth+gtmp.pixelOffset.x);
		xyCoords[1]=(int)((1-gtmp.transform.position.y)*gameCamera.pixelHeight-gtmp.pixelOffset.y-ListOfBatteryFontNumbers[0].height);
		
		texTmp=ListOfBatteryFontNumbers[player2Smarts];
		Graphics.DrawTexture(new Rect(xyCoords[0],xyCoords[1],texTmp.width,texTmp.height),texTmp);
		
		gtmp=(GUIText)(GameObject.Find("pl2_nos_cannons")).GetComponent(typeof(GUIText));
		xyCoords[0]=(int)(gtmp.transform.position.x*gameCamera.pixelWidth+gtmp.pixelOffset.x);
		xyCoords[1]=(int)((1-gtmp.transform.position.y)*gameCamera.pixelHeight-gtmp.pixelOffset.y-ListOfBatteryFontNumbers[0].height);
		
		texTmp=ListOfBatteryFontNumbers[player2Cannons];
		Graphics.DrawTexture(new Rect(xyCoords[0],xyCoords[1],texTmp.width,texTmp.height),texTmp);
			  
		//player remaining icons
		var plItems=GameObject.Find("p2_lives_icons");		

		GUITexture gtypl;
		gtypl=plItems.GetComponent(typeof(GUITexture)) as GUITexture;
		
		xyCoords[0]=(int)(gtypl.transform.position.x*gameCamera.pixelWidth+gtypl.pixelInset.x);
		xyCoords[1]=(int)((1-gtypl.transform.position.y)*gameCamera.pixelHeight-gtypl.pixelInset.y-this.playerLifeIcon.height);

		// Player 2's icons step left from the anchor, so the row grows toward the screen centre
		// from the right-hand panel.
		for (var i=0;i<player2Lives;i++)
        Graphics.DrawTexture(new Rect(xyCoords[0]-(i)*(this.playerLifeIcon.width-2),xyCoords[1],this.playerLifeIcon.width,this.playerLifeIcon.height),this.playerLifeIcon);		 
	 }
	 
	 public virtual void LoadLevelNumber ()
	 {
		currLevel=PlayerPrefs.GetInt("current_level");
		// Once every level is cleared, the next run starts again at level 1, as does a run with no
		// saved level (a missing key reads as 0).
		if(currLevel>maxLevels || currLevel<1) //player has cleared all levels - start game over
			currLevel=1;
		// The copy keeps the level in play after CheckBlueLevelEnd increments currLevel.
		copyOfCurrLevel=currLevel;
	 }
	 
	 public virtual void SaveLevelNumber ()
	 {
		// Called at level end after currLevel has been incremented, so the stored value names the
		// next level to play.
		PlayerPrefs.SetInt("current_level",currLevel);
	 }
	 
	 public virtual void ResetLevelNumber ()
	 {
		PlayerPrefs.SetInt("current_level",1);
	 }
	 
	 /// <summary>
	 /// Reads both players' state from PlayerPrefs. A missing key reads as 0, which gives an
	 /// inactive player with 0 lives, 0 score and no upgrades.
	 /// </summary>
	 public virtual void LoadPlayersData ()
	 {

		//player 1
		int val;
		
		// Any nonzero stored value counts as active.
		val=PlayerPrefs.GetInt("player1_active");
		if(val==0)
			player1Active=false;
		else
			player1Active=true;
			
		player1Score=PlayerPrefs.GetInt("player1_score");
		// Counts are capped at 9 so they fit the single digit textures. A stored 12 lives loads as
		// 9.
		player1Lives= Mathf.Min(9,PlayerPrefs.GetInt("player1_lives"));
		player1Stars= Mathf.Min(9,PlayerPrefs.GetInt("player1_stars"));
		player1Shields= Mathf.Min(9,PlayerPrefs.GetInt("player1_nos_force_fields"));
		player1Cannons= Mathf.Min(9,PlayerPrefs.GetInt("player1_nos_cannon_bombs"));
		player1Smarts= Mathf.Min(9,PlayerPrefs.GetInt("player1_nos_smart_bombs"));
		
		// Upgrade levels are capped at 5. SavePlayerData does not write these upgrade keys.
		p1_gun_rot_level=Mathf.Min(5,PlayerPrefs.GetInt("player1_gun_rotation_level"));
		p1_tank_spd=Mathf.Min(5,PlayerPrefs.GetInt("player1_tank_speed_level"));
		p1_shot_rng_level=Mathf.Min(5,PlayerPrefs.GetInt("player1_shot_range_level"));
		p1_shot_pwr_level=Mathf.Min(5,PlayerPrefs.GetInt("player1_shot_power_level"));
		//player 2
		
		val=PlayerPrefs.GetInt("player2_active");
		if(val==0)
			player2Active=false;
		else
			player2Active=true;
			
		player2Score=PlayerPrefs.GetInt("player2_score");
		player2Lives= Mathf.Min(9,PlayerPrefs.GetInt("player2_lives"));
		player2Stars= Mathf.Min(9,PlayerPrefs.GetInt("player2_stars"));
		player2Shields= Mathf.Min(9,PlayerPrefs.GetInt("player2_nos_force_fields"));
		player2Cannons= Mathf.Min(9,PlayerPrefs.GetInt("player2_nos_cannon_bombs"));
		player2Smarts= Mathf.Min(9,PlayerPrefs.GetInt("player2_nos_smart_bombs"));

		p2_gun_rot_level=Mathf.Min(5,PlayerPrefs.GetInt("player2_gun_rotation_level"));
		p2_tank_spd=Mathf.Min(5,PlayerPrefs.GetInt("player2_tank_speed_level"));
		p2_shot_rng_level=Mathf.Min(5,PlayerPrefs.GetInt("player2_shot_range_level"));
		p2_shot_pwr_level=Mathf.Min(5,PlayerPrefs.GetInt("player2_shot_power_level"));
		
	 }
	 
	  /// <summary>
	  /// Sets a newly joined player's counters in memory: 3 lives and nothing else. Energy and
	  /// upgrade levels are left as they are.
	  /// </summary>
	  public virtual void PresetSingleActivePlayerData (int playerID)
	  {
		if(playerID==1)
		{
			player1Score=0;
			player1Lives=3;
			player1Stars=0;
			player1Shields=0;
			player1Cannons=0;
			player1Smarts=0;

		}
		else if(playerID==2)
		{
			player2Score=0;
			player2Lives=3;
			player2Stars=0;
			player2Shields=0;
			player2Cannons=0;
			player2Smarts=0;
		}
		
	  }
	  
	  /// <summary>
	  /// Stores the active flags and counters for both players. Energy, bonus score and upgrade
	  /// levels are not stored.
	  /// </summary>
	  public virtual void SavePlayerData ()
	  {
		if(player1Active)
			PlayerPrefs.SetInt("player1_active",1);
		else
			PlayerPrefs.SetInt("player1_active",0);
			
		PlayerPrefs.SetInt("player1_score",player1Score);
		PlayerPrefs.SetInt("player1_lives",player1Lives);
		PlayerPrefs.SetInt("player1_stars",player1Stars);
		PlayerPrefs.SetInt("player1_nos_force_fields",player1Shields);
		PlayerPrefs.SetInt("player1_nos_cannon_bombs",player1Cannons);
		PlayerPrefs.SetInt("player1_nos_smart_bombs",player1Smarts);
		
		if(player2Active)
			PlayerPrefs.SetInt("player2_active",1);
		else
			PlayerPrefs.SetInt("player2_active",0);
			
		PlayerPrefs.SetInt("player2_score",player2Score);
		PlayerPrefs.SetInt("player2_lives",player2Lives);
		PlayerPrefs.SetInt("player2_stars",player2Stars);
		PlayerPrefs.SetInt("player2_nos_force_fields",player2Shields);
		PlayerPrefs.SetInt("player2_nos_cannon_bombs",player2Cannons);
		PlayerPrefs.SetInt("player2_nos_smart_bombs",player2Smarts);
	  }
	  
	  /// <summary>
	  /// Puts both players back to inactive with 3 lives and nothing else. The upgrade keys are
	  /// left untouched.
	  /// </summary>
	  public virtual void ResetPlayersData ()
	  {
	  		PlayerPrefs.SetInt("player1_active",0);
			PlayerPrefs.SetInt("player1_score",0);
			PlayerPrefs.SetInt("player1_lives",3);
			PlayerPrefs.SetInt("player1_stars",0);
			PlayerPrefs.SetInt("player1_nos_force_fields",0);
			PlayerPrefs.SetInt("player1_nos_cannon_bombs",0);
			PlayerPrefs.SetInt("player1_nos_smart_bombs",0);
		
			PlayerPrefs.SetInt("player2_active",0);
			PlayerPrefs.SetInt("player2_score",0);
			PlayerPrefs.SetInt("player2_lives",3);
			PlayerPrefs.SetInt("player2_stars",0);
			PlayerPrefs.SetInt("player2_nos_force_fields",0);
			PlayerPrefs.SetInt("player2_nos_cannon_bombs",0);
			PlayerPrefs.SetInt("player2_nos_smart_bombs",0);
	  }
	  
	   /// <summary>
	   /// Resets the stored data of one player. SpawnPlayer and DestroyPlayer call it, so joining
	   /// or dying also writes this player's stored active flag as 0 until SavePlayerData runs.
	   /// </summary>
	   public virtual void ResetSinglePlayerData (int playerID)
	   {
		if(playerID==1)
		{
			PlayerPrefs.SetInt("player1_active",0);
			PlayerPrefs.SetInt("player1_score",0);
			PlayerPrefs.SetInt("player1_lives",3);
			PlayerPrefs.SetInt("player1_stars",0);
			PlayerPrefs.SetInt("player1_nos_force_fields",0);
			PlayerPrefs.SetInt("player1_nos_cannon_bombs",0);
			PlayerPrefs.SetInt("player1_nos_smart_bombs",0);
		}
		else if(playerID==2)
		{
			PlayerPrefs.SetInt("player2_active",0);
			PlayerPrefs.SetInt("player2_score",0);
			PlayerPrefs.SetInt("player2_lives",3);
			PlayerPrefs.SetInt("player2_stars",0);
			PlayerPrefs.SetInt("player2_nos_force_fields",0);
			PlayerPrefs.SetInt("player2_nos_cannon_bombs",0);
			PlayerPrefs.SetInt("player2_nos_smart_bombs",0);
		}
	   }
	   
	   
	   /// <summary>
	   /// Runs as a coroutine started from Update on each unpaused frame. Each run drains one frame
	   /// of energy per active player, or handles a death once energy has reached zero.
	   /// </summary>
	   public virtual IEnumerator HandleEnergyLoss(float currDelta)
	   {

		// The pause flag may have changed since Update started this coroutine, so it is checked
		// again.
		if(countDownEnergy==false) //game is paused
			yield break;
		
		if(player1Active)
		{	
			// Drain is per second: 0.5 per second over a 0.02-second frame removes 0.01 energy.
			if(player1Energy>0)
				player1Energy-=countDownEnergyPerSec*currDelta;
			else
			{
				
				// Every death is reported, including one that still leaves lives.
				handleGamePlaythroughGuidComponent2.ReportPlayerDeath(1);

				// A player on the last life has player1Lives equal to 1, so that death takes the
				// else branch and ends the player.
				if(player1Lives>1)
				{
					//burst handling
					PlaySmallExplosion(player1Gobj.transform);
					//-
					player1Lives-=1;
					// Respawning in place refills energy to maxBatteryEnergy and restarts the
					// spawn blink without moving the tank.
					SpawnPlayerInPlace(1);
				}
				else
				{
					
					PlayLargeExplosion(player1Gobj.transform);
					
					player1Active=false;
					DestroyPlayer(1);
					// Player 1's last death ends the whole game after two seconds, even if player
					// 2 is still playing. player1Active is already false, so coroutines started
					// meanwhile skip this block.
					yield return new WaitForSeconds(2);
					
					GameFailed();	
				}
			}
		}
		
		if(player2Active)
		{
			
			if(player2Energy>0)
				player2Energy-=countDownEnergyPerSec*currDelta;
			else
			{
				
				handleGamePlaythroughGuidComponent2.ReportPlayerDeath(2);
				
				if(player2Lives>1)
				{
					//burst handling
					PlaySmallExplosion(player2Gobj.transform);
					//-
					player2Lives-=1;
					SpawnPlayerInPlace(2);
				}
				else
				{

					//burst handling
					PlayLargeExplosion(player2Gobj.transform);
					//-
					handleGamePlaythroughGuidComponent2.ReportPlayer2Despawn();
					
					// Player 2's last death removes only player 2. The game goes on, and P2_Start
					// can join a fresh player 2.
					player2Active=false;
					DestroyPlayer(2);
				}
			}
		}
	}
	
	//Called from door script 
	 public virtual void HandleBlueKeyPickup ()
	 {
	 	// CheckBlueLevelEnd reads this flag. The gate opens right away if Start found one.
	 	blueKeyCollected=true;		
	 	
		if(handleGateOpeningComponent!=null)
			handleGateOpeningComponent.OpenGate();
	 }
		  
	  /// <summary>
	  /// Reports the failure, puts the stored level back to 1 and both players back to fresh data,
	  /// and then loads the game over scene.
	  /// </summary>
	  public virtual void GameFailed ()
	  {
		handleGamePlaythroughGuidComponent2.ReportGameFailed();
		
		ResetLevelNumber();
		ResetPlayersData();
		
		Application.LoadLevel("GameOverScreen");
		
	  }

	  /// <summary>
	  /// A coroutine called when the level exit is reached. Without the blue key it only prints a
	  /// message.
	  /// </summary>
	  public virtual IEnumerator CheckBlueLevelEnd ()
	  {
		if(blueKeyCollected==true){
			
			// Setting this makes the next Update freeze controls and stop the energy countdown for
			// the rest of the level.
			level_is_ending=true;
			countDownEnergy=false;
		
			freezeControls=true;
			//display 'level complete'
			levelCompleteTexture.enabled=true;
			
			handleGamePlaythroughGuidComponent2.ReportLevelComplete();
			
			// The next level number and the players' counters are saved before the five-second
			// wait, so the new scene reads them even if this one is left early.
			currLevel+=1;
			
			SaveLevelNumber();
			SavePlayerData();
			
			if(GetGlobalSfxSetting()){
                gameObject.GetComponent<AudioSource>().volume=GetGlobalSfxVolume();
                gameObject.GetComponent<AudioSource>().PlayOneShot(hurrayMsg);
				}
			
			yield return new WaitForSeconds(5);
			
			
			levelCompleteTexture.enabled=false;
			
			// After level 5, currLevel becomes 6, so the end screen loads and the stored progress
			// is reset. After earlier levels the upgrade shop loads.
			if(currLevel>maxLevels)
			{
				handleGamePlaythroughGuidComponent2.ReportGameCompleted();
				ResetLevelNumber();
				ResetPlayersData();
				
				Application.LoadLevel("GameEndScreen");
			}
			else
			{
				Application.LoadLevel("GameUpgradeShop");
			}
		}
		else if(blueKeyCollected==false)
		{
			print("you need to get the blue key to end level.");
		}
	  }
	  
	  public virtual void HandleStarPickup (int playerID)
	  {
		if(GetGlobalSfxSetting()){
            GetComponent<AudioSource>().volume=GetGlobalSfxVolume();
            GetComponent<AudioSource>().PlayOneShot(starPickupSoundEffect);
			}
		
		// Stars stop at maxStarsCollected. The sound plays even when the count is already full.
		if(playerID==1 && player1Stars<maxStarsCollected)	
			player1Stars+=1;
		else if(playerID==2 && player2Stars<maxStarsCollected)
			player2Stars+=1;	  	
	  }
	  
	  public virtual void HandleBatteryPickup (int playerID)
	  {
		if(GetGlobalSfxSetting()){
            GetComponent<AudioSource>().volume=GetGlobalSfxVolume();
            GetComponent<AudioSource>().PlayOneShot(batteryPickupSoundEffect);
			}
		
		if(playerID==1)	
			player1Energy=Mathf.Min(player1Energy+energyPerBattery,maxBatteryEnergy);
		else if(playerID==2)
			player2Energy=Mathf.Min(player2Energy+energyPerBattery,maxBatteryEnergy);
	  }
	  
	  public virtual void Handle1Up (int playerID)
	  {
		if(GetGlobalSfxSetting()){
            GetComponent<AudioSource>().volume=GetGlobalSfxVolume();
            GetComponent<AudioSource>().PlayOneShot(batteryPickupSoundEffect);
			}
		
		// Lives are not capped here. LoadPlayersData caps them at 9 when the next level loads.
		if(playerID==1)	
			player1Lives+=1;
		else if(playerID==2)
			player2Lives+=1;
	  }
	 
	  public virtual void ResetPlayersBonusScore ()
	  {
		player1BonusScore=0;
		player2BonusScore=0;
	  }
	 
	  public virtual void HandleDataPodPickup (int playerID)
	  {
		if(GetGlobalSfxSetting()){
            GetComponent<AudioSource>().volume=GetGlobalSfxVolume();
            GetComponent<AudioSource>().PlayOneShot(starPickupSoundEffect);
			}
		
		// A data pod adds 250 to the bonus, not to the score. ApplyPlayersBonusScore banks the
		// bonus later.
		if(playerID==1)	
			player1BonusScore+=250;
		else if(playerID==2)
			player2BonusScore+=250;
	  }
	  
	  public virtual void HandleEnemyFiring ()
	  {
		if(GetGlobalSfxSetting()){
            GetComponent<AudioSource>().volume=GetGlobalSfxVolume();
            GetComponent<AudioSource>().PlayOneShot(enemyFiringSoundEffect);
			}
	  }
	  
	  public virtual void ApplyPlayersBonusScore ()
	  { 
		// Banks both bonuses into the scores and clears them. HandlePlayerWarpFromBaseGrab calls
		// this when the base countdown did not run down.
		player1Score+=player1BonusScore;
		player2Score+=player2BonusScore;
		ResetPlayersBonusScore();
	  }
	  
	  /// <summary>
	  /// Writes the bonus as text with a leading plus and four digits, so 250 becomes "+0250", and
	  /// hides the text while the bonus is zero.
	  /// </summary>
	  public virtual void UpdateBonusScoreUiDisplay ()
	  { 
		if(player1BonusScore>0){
			pl1BonusText.text="+"+player1BonusScore.ToString("D4");
			pl1BonusText.enabled=true;
			}
		else
			pl1BonusText.enabled=false;
				
		if(player2BonusScore>0){
			pl2BonusText.text="+"+player2BonusScore.ToString("D4");			
			pl2BonusText.enabled=true;
			}
			else
				pl2BonusText.enabled=false;
				
	  }
	  
	  /// <summary>
	  /// Refreshes the HUD on each unpaused frame. The battery image follows each active player's
	  /// energy, each player's panel images are shown or hidden by the active flag, and the blue
	  /// key icon follows blueKeyCollected.
	  /// </summary>
	  public virtual void UpdateUiDisplay ()
	  { 
		if(player1Active)
		{
			// Energy is rounded up before the thresholds, so 74.2 counts as 75 and uses the full
			// image, and 19.2 counts as 20 and uses the third image.
			int ceilthresh=(int)Mathf.Ceil(player1Energy);
	
			if(ceilthresh>=75)
			{	
				player1Battery.texture=ListOfBatteryStateTextures[0];
			}
			else if(ceilthresh<75 && ceilthresh>=50)
			{
				player1Battery.texture=ListOfBatteryStateTextures[1];

			}
			else if(ceilthresh<50 && ceilthresh>=20)
			{
				player1Battery.texture=ListOfBatteryStateTextures[2];
			}
			else if(ceilthresh%2==0)
			{
				
				// Below 20, the image alternates with the parity of the rounded energy: 18 uses
				// image 3 and 17 uses image 4. At 0.5 per second each integer lasts two seconds,
				// which makes the icon blink.
				player1Battery.texture=ListOfBatteryStateTextures[3];
			}
			else
			{

				
				player1Battery.texture=ListOfBatteryStateTextures[4];
			}
			
			player1Battery.enabled=true;
			player1Star.enabled=true;
			player1Texture.enabled=true;
			
			// These icons are found by name on each call, not cached.
			GameObject.Find("icon_blue_shield").GetComponent<GUITexture>().enabled = true;
			GameObject.Find("icon_pl1_cannon_bomb").GetComponent<GUITexture>().enabled = true;
			GameObject.Find("icon_pl1_smart_bomb").GetComponent<GUITexture>().enabled = true;
			
			player1ScoreBoard.enabled=true;
			player1HealthBoard.enabled=true;
		}
		else
		{
			player1Battery.enabled=false;
			player1Star.enabled=false;
			player1Texture.enabled=false;
			
			GameObject.Find("icon_blue_shield").GetComponent<GUITexture>().enabled = false;
			GameObject.Find("icon_pl1_cannon_bomb").GetComponent<GUITexture>().enabled = false;
			GameObject.Find("icon_pl1_smart_bomb").GetComponent<GUITexture>().enabled = false;
			
			player1ScoreBoard.enabled=false;
			player1HealthBoard.enabled=false;
		}
		
			
		if(player2Active)
		{
			int ceilthresh=(int)Mathf.Ceil(player2Energy);

			if(ceilthresh>=75)
			{	
				player2Battery.texture=ListOfBatteryStateTextures[0];
			}
			else if(ceilthresh<75 && ceilthresh>=50)
			{

				player2Battery.texture=ListOfBatteryStateTextures[1];
			}
			else if(ceilthresh<50 && ceilthresh>=20)
			{

				player2Battery.texture=ListOfBatteryStateTextures[2];
			}
			else if(ceilthresh%2==0)
			{

				player2Battery.texture=ListOfBatteryStateTextures[3];
			}
			else
			{

				player2Battery.texture=ListOfBatteryStateTextures[4];
			}

			player2Battery.enabled=true;
			player2Star.enabled=true;
			// The "press start to join" prompt shows only while player 2 is not playing.
			player2JoinTexture.enabled=false;
			player2Texture.enabled=true;
			
			GameObject.Find("icon_red_shield").GetComponent<GUITexture>().enabled = true;
			GameObject.Find("icon_pl2_cannon_bomb").GetComponent<GUITexture>().enabled = true;
			GameObject.Find("icon_pl2_smart_bomb").GetComponent<GUITexture>().enabled = true;
			
			player2ScoreBoard.enabled=true;
			player2HealthBoard.enabled=true;
		}
		else
		{
		
			player2JoinTexture.enabled=true;
			player2Battery.enabled=false;
			player2Star.enabled=false;
			player2Texture.enabled=false;
			
			GameObject.Find("icon_red_shield").GetComponent<GUITexture>().enabled = false;
			GameObject.Find("icon_pl2_cannon_bomb").GetComponent<GUITexture>().enabled = false;
			GameObject.Find("icon_pl2_smart_bomb").GetComponent<GUITexture>().enabled = false;
			
			player2ScoreBoard.enabled=false;
			player2HealthBoard.enabled=false;
		}

		if(blueKeyCollected)
			blueKeyGuiTex.enabled=true;
		else
			blueKeyGuiTex.enabled=false;
	  }
	  
	  public virtual void UpdatePlayerDisplay ()
	  { 
			// Shows or hides each tank according to its active flag on each unpaused frame.
			player1ControlPlayerTankPhysicsComponent.ShowGameObject(player1Active);
			player2ControlPlayerTankPhysicsComponent.ShowGameObject(player2Active);
	  }
	  	 
	  public virtual void HandleScoring (int playerID, int scoreIncrement)
	  {
		// A general way to add points. The Score methods below add their fixed amounts directly.
		if(playerID==1)
			player1Score+=scoreIncrement;
		else if(playerID==2)
			player2Score+=scoreIncrement;
	  }
	  
	  /// <summary>
	  /// Places both tanks on their level spawn points. Player 1's tank is always activated and
	  /// starts blinking. Player 2's tank is positioned whenever it exists, but enabled only if
	  /// player 2 is active.
	  /// </summary>
	  public virtual void SpawnPlayersAtStart ()
	  {

		player1Gobj.active=true;
		
		player1Gobj.transform.position=player1Spawn.transform.position;
		player1Gobj.transform.rotation=player1Spawn.transform.rotation;
		
		player1ControlPlayerTankPhysicsComponent.UpdateControllerInfo(1);
		player1ControlPlayerTankPhysicsComponent.StartSpawnBlinking();
		
		if(player2Gobj!=null)
		{
            player2Gobj.transform.position=player2Spawn.transform.position;
		    player2Gobj.transform.rotation=player2Spawn.transform.rotation;
		
            player2ControlPlayerTankPhysicsComponent.UpdateControllerInfo(2);
		}
		if(player2Active)
		{
			player2Gobj.active=true;
			
			player2ControlPlayerTankPhysicsComponent.StartSpawnBlinking();
		}
		else
		{
			player2Gobj.active=false;
		}
	  }
	  
	  /// <summary>
	  /// Brings a player in mid-level. If the other player is active, the newcomer appears on the
	  /// spawn pad nearest that player, who is pushed back if closer than one unit. Stored and
	  /// in-memory counters are reset, and energy is filled.
	  /// </summary>
	  public virtual void SpawnPlayer (int playerID)
	  {
		if(playerID==1)
		{
			if(player2Active)
			{
				player1Gobj.transform.position=FindNearestSpawnPad(player2Gobj.transform.position);
				player1Gobj.transform.rotation=Quaternion.identity;
				PushPlayerFromPos(2,player1Gobj.transform.position);
			}
			else
			{
				player1Gobj.transform.position=player1Spawn.transform.position;
				player1Gobj.transform.rotation=player1Spawn.transform.rotation;
			}
			
			// Clears this player's stored progress, then gives 3 lives in memory, so a new player
			// starts fresh whatever was stored before.
			ResetSinglePlayerData(1);
			PresetSingleActivePlayerData(1);
			
			player1Energy=maxBatteryEnergy;
			player1Gobj.active=true;
			player1ControlPlayerTankPhysicsComponent.StartSpawnBlinking();
		}
		else if(playerID==2)
		{
			if(player1Active)
			{
				player2Gobj.transform.position=FindNearestSpawnPad(player1Gobj.transform.position);
				player2Gobj.transform.rotation=Quaternion.identity;
				PushPlayerFromPos(1,player2Gobj.transform.position);
			}
			else
			{
				player2Gobj.transform.position=player2Spawn.transform.position;
				player2Gobj.transform.rotation=player2Spawn.transform.rotation;
			}
			
			ResetSinglePlayerData(2);
			PresetSingleActivePlayerData(2);
			
			player2Energy=maxBatteryEnergy;
			player2Gobj.active=true;
			player2ControlPlayerTankPhysicsComponent.StartSpawnBlinking();
		}
	  }
	  
	  /// <summary>
	  /// Rescues a tank that fell off the playfield. With a partner active, it goes to the pad
	  /// nearest the partner, and the partner is pushed back if too close. Otherwise it goes to its
	  /// own spawn point. Energy, lives and counters stay as they are.
	  /// </summary>
	  public virtual void EmergencyRepositionPlayer (int playerID)
	  {
		if(playerID==1)
		{
			if(player2Active)
			{
				player1Gobj.transform.position=FindNearestSpawnPad(player2Gobj.transform.position);
			
				// The tank is placed 0.25 units above the pad so it does not start inside the
				// ground.
				float ypos=player1Gobj.transform.position.y+0.25f;
				Vector3 adjYpos=player1Gobj.transform.position;
				
				adjYpos.y=ypos;
				player1Gobj.transform.position=adjYpos;
				
				player1Gobj.transform.rotation=Quaternion.identity;
				PushPlayerFromPos(2,player1Gobj.transform.position);
			}
			else
			{
				player1Gobj.transform.position=this.player1Spawn.transform.position;
				
				float ypos=player1Gobj.transform.position.y+0.25f;
				Vector3 adjYpos=player1Gobj.transform.position;
				
				adjYpos.y=ypos;
				player1Gobj.transform.position=adjYpos;
				
				player1Gobj.transform.rotation=player1Spawn.transform.rotation;
			}
		}
		else if(playerID==2)
		{
			if(player1Active)
			{
				player2Gobj.transform.position=FindNearestSpawnPad(player1Gobj.transform.position);
				
				float ypos=player2Gobj.transform.position.y+0.25f;
				Vector3 adjYpos=player2Gobj.transform.position;
				
				adjYpos.y=ypos;
				player2Gobj.transform.position=adjYpos;
				
				player2Gobj.transform.rotation=Quaternion.identity;
				PushPlayerFromPos(1,player2Gobj.transform.position);
			}
			else
			{
				player2Gobj.transform.position=this.player2Spawn.transform.position;
				
				float ypos=player2Gobj.transform.position.y+0.25f;
				Vector3 adjYpos=player2Gobj.transform.position;
				
				adjYpos.y=ypos;
				player2Gobj.transform.position=adjYpos;
				
				player2Gobj.transform.rotation=player2Spawn.transform.rotation;
			}	
		}	
	  }
	  
	  /// <summary>
	  /// Refills energy and restarts the blink at the tank's current position. HandleEnergyLoss
	  /// uses it when a life is lost but lives remain.
	  /// </summary>
	  public virtual void SpawnPlayerInPlace (int playerID)
	  {
		if(playerID==1)
		{
			player1Energy=maxBatteryEnergy;
			player1Gobj.active=true;
			player1ControlPlayerTankPhysicsComponent.StartSpawnBlinking();
		}
		else if(playerID==2)
		{
			player2Energy=maxBatteryEnergy;
			player2Gobj.active=true;
			player2ControlPlayerTankPhysicsComponent.StartSpawnBlinking();
		}
	  }
	  
	  public virtual void DestroyPlayer (int playerID)
	  {
		if(playerID==1)
		{
			ResetSinglePlayerData(1);
	
			// SetActiveRecursively also disables child objects, which a plain active = false would
			// leave set on the children.
			player1Gobj.SetActiveRecursively(false);
			player1Gobj.active=false;
		}
		else if(playerID==2)
		{
			ResetSinglePlayerData(2);
			player2Gobj.SetActiveRecursively(false);
			player2Gobj.active=false;
		}
	  }
	  
	  /// <summary>
	  /// Returns the position of the "spawnPad" tagged object nearest to pos. The search starts
	  /// from player 2's level spawn point, so that point wins unless a pad is strictly closer.
	  /// </summary>
	  public virtual Vector3 FindNearestSpawnPad (Vector3 pos)
	  {
		GameObject []arrGobj=GameObject.FindGameObjectsWithTag("spawnPad");

		// With pos at (0,0,0), spawn point 2 at distance 10 and pads at distances 4 and 6, the
		// result is the pad at distance 4.
		float minDist=Vector3.Distance(player2Spawn.transform.position,pos);
		Vector3 minPos=player2Spawn.transform.position;
		
		
		float dist; 
		//Replace spawn1 coords with nearest spawn2 coords

		foreach(GameObject gobj in arrGobj)
		{
			dist=Vector3.Distance(gobj.transform.position,pos);
			
			if(dist<minDist)
			{
				minDist=dist;
				minPos=gobj.transform.position;
			}
		}
		
		return minPos;
	  }
	  
	  /// <summary>
	  /// If the given player's tank is within one unit of pos, it is moved to exactly one unit from
	  /// pos along the line between them. A tank at (0,0,0.5) with pos at (0,0,0) ends at (0,0,1).
	  /// </summary>
	  public virtual void PushPlayerFromPos (int playerNr,Vector3 pos)
	  {
		GameObject gobj=null;
		
		if(playerNr==1)
			gobj=player1Gobj; 
		else
			gobj=player2Gobj;
		
		// A tank exactly at pos has a zero difference, which normalizes to zero, so it stays at
		// pos.
		float dist=Vector3.Distance(gobj.transform.position,pos);
		if(dist<1)
		{
			Vector3 posDifVector=pos-gobj.transform.position;
			//Normalize the pos dif vector
			posDifVector=Vector3.Normalize(posDifVector);
			
			gobj.transform.position=pos-posDifVector;

		}	
	  }
	  
	  /// <summary>
	  /// Other components use this to ignore inactive players. Any other ID returns false.
	  /// </summary>
	  public virtual bool	CheckPlayerActive (int playerID)
	  {
		if(playerID==1)
			return player1Active;
		else if(playerID==2)
			return player2Active;
		else
			return false;
	  }
	  
	  public virtual void HandleShotBarrierHit ()
	  {
		if(GetGlobalSfxSetting()){
                GetComponent<AudioSource>().volume=GetGlobalSfxVolume();
                GetComponent<AudioSource>().PlayOneShot(barrierHitSoundEffect);
					}
	  }
	  
	  /// <summary>
	  /// A bullet hit. While paused or ending, nothing happens, not even the sound. A shield
	  /// absorbs most of the hit: one shield is used up, the reduced damage is applied and the
	  /// shield burst effect is shown.
	  /// </summary>
	  public virtual void HandleShotPlayerHit (int playerID)
	  {

		if(countDownEnergy==false)
			return;
	
		if(GetGlobalSfxSetting()){
                GetComponent<AudioSource>().volume=GetGlobalSfxVolume();
                GetComponent<AudioSource>().PlayOneShot(playerHitSoundEffect);
					}
		
		if(playerID==1)
		{
			if(player1Shields>0)
			{
				player1Shields-=1;
				// At level 1 a shielded hit costs 2.58 instead of 15.66. Several hits in quick
				// succession use up one shield each.
				player1Energy-=bulletDamageWithShield;
				LaunchShieldBurst(playerID);
			}
			else
			{
				player1Energy-=bulletDamage;
			}
		}
		else if(playerID==2)
		{
			if(player2Shields>0)
			{
				player2Shields-=1;
				player2Energy-=bulletDamageWithShield;
				LaunchShieldBurst(playerID);
			}
			else
			{
				player2Energy-=bulletDamage;
			}
		}
	  }
	  
	  /// <summary>
	  /// A mine hit follows the same rules as a bullet hit, with larger values. At level 1 it costs
	  /// 26.1, or 5.22 with a shield.
	  /// </summary>
	  public virtual void HandleMinePlayerHit (int playerID)
	  {

		if(countDownEnergy==false)
			return;
		
		if(GetGlobalSfxSetting()){
                GetComponent<AudioSource>().volume=GetGlobalSfxVolume();
                GetComponent<AudioSource>().PlayOneShot(mineHitSoundEffect);
					}

		if(playerID==1)
		{
			if(player1Shields>0)
			{
				player1Shields-=1;
				player1Energy-=mineDamageWithShield;
				LaunchShieldBurst(playerID);
			}
			else
			{
				player1Energy-=mineDamage;
			}
		}
		else if(playerID==2)
		{
			if(player2Shields>0)
			{
				player2Shields-=1;
				player2Energy-=mineDamageWithShield;
				LaunchShieldBurst(playerID);
			}
			else
			{
				player2Energy-=mineDamage;
			}
		}
	  }
	  
	  /// <summary>
	  /// Called while a player touches a tesla complex. Damage is scaled by the last frame's delta,
	  /// so the rate is per second: at level 1, 9.4 per second. It is not blocked while paused or
	  /// ending.
	  /// </summary>
	  public virtual void HandleTeslaComplexDamage (int playerID)
	  {
		if(playerID==1)
		{
			player1Energy-=teslaDamagePerSec*currDelta;
		}
		else if(playerID==2)
		{
			player2Energy-=teslaDamagePerSec*currDelta;
		}
	  }
	  
	  /// <summary>
	  /// The explosion is placed at fixed height 0.5 above the tank's ground position. The small
	  /// and large versions share the death sound.
	  /// </summary>
	  public virtual void PlaySmallExplosion (Transform tf)
	  {
		Vector3 fixedPos=tf.position;
		fixedPos.y=0.5f; //0.35

		GameObject.Instantiate(smallExplosion,fixedPos,Quaternion.identity);
		if(GetGlobalSfxSetting()){
                GetComponent<AudioSource>().volume=GetGlobalSfxVolume();
                GetComponent<AudioSource>().PlayOneShot(playerDieSoundEffect);
					}		
	  }
	  
	  public virtual void PlayLargeExplosion (Transform tf)
	  {
		Vector3 fixedPos=tf.position;
		fixedPos.y=0.5f;//0.35
		
		GameObject.Instantiate(largeExplosion,fixedPos,Quaternion.identity);
		if(GetGlobalSfxSetting()){
                GetComponent<AudioSource>().volume=GetGlobalSfxVolume();
                GetComponent<AudioSource>().PlayOneShot(playerDieSoundEffect);
					}
	  }
	  
	  /// <summary>
	  /// The Score methods each play a hit or pickup sound and add a fixed value to the shooter's
	  /// score. Shooter IDs other than 1 or 2, such as the UFO's 4, earn nothing.
	  /// </summary>
	  public virtual void ScoreEnemyTurretHit (int shooterID)
	  {
		if(GetGlobalSfxSetting())
		{
			GetComponent<AudioSource>().volume=GetGlobalSfxVolume();
			GetComponent<AudioSource>().PlayOneShot(playerHitSoundEffect);
		}
		
		if(shooterID==1)
			player1Score+=scoreEnemyTurret;
		else if(shooterID==2)
			player2Score+=scoreEnemyTurret;
	  }
	  
	  public virtual void ScoreStaticEnemyTankHit (int shooterID)
	  {
		if(GetGlobalSfxSetting()){
                GetComponent<AudioSource>().volume=GetGlobalSfxVolume();
                GetComponent<AudioSource>().PlayOneShot(playerHitSoundEffect);
					}
				
		if(shooterID==1)
			player1Score+=scoreStaticEnemyTank;
		else if(shooterID==2)
			player2Score+=scoreStaticEnemyTank;
	  }
	  
	  public virtual void ScoreEnemyTankHit (int shooterID)
	  {
		if(GetGlobalSfxSetting()){
                GetComponent<AudioSource>().volume=GetGlobalSfxVolume();
                GetComponent<AudioSource>().PlayOneShot(playerHitSoundEffect);
					}
				
		if(shooterID==1)
			player1Score+=scoreEnemyTank;
		else if(shooterID==2)
			player2Score+=scoreEnemyTank;
	  }
	  
	  public virtual void ScoreSpiralEyeHit (int shooterID)
	  {
		if(GetGlobalSfxSetting()){
                GetComponent<AudioSource>().volume=GetGlobalSfxVolume();
                GetComponent<AudioSource>().PlayOneShot(playerHitSoundEffect);
					}
				
		if(shooterID==1)
			player1Score+=scoreBossSpiralEyeMark;
		else if(shooterID==2)
			player2Score+=scoreBossSpiralEyeMark;
	  }
	  
	  public virtual void ScoreQuestionMark (int shooterID)
	  {
		if(GetGlobalSfxSetting()){
                GetComponent<AudioSource>().volume=GetGlobalSfxVolume();
                GetComponent<AudioSource>().PlayOneShot(questionMarkPickupSoundEffect);
					}
				
		if(shooterID==1)
			player1Score+=scoreQuestionMark;
		else if(shooterID==2)
			player2Score+=scoreQuestionMark;
	  }
	  
	  /// <summary>
	  /// Ages the score popups and destroys each one after scoreMaxLifetimeSecs. Entries whose
	  /// object was destroyed elsewhere compare equal to null in Unity and are dropped without
	  /// further work.
	  /// </summary>
	  public virtual void HandleScores (float deltaTime)
	  {	

		if(scoreGameObjects.length>=1)
		{

			// The loop runs from the end so that RemoveAt does not shift entries that have not
			// been visited yet. Both arrays lose the same index to stay paired.
			for (var i=scoreGameObjects.length-1;i>=0;i--)
			{
				GameObject gobj=scoreGameObjects[i] as GameObject;
				
				 if(gobj==null)
				 {
					scoreGameObjects.RemoveAt(i);
					scoreLifetimes.RemoveAt(i);
				 }
				 else
				 {
					float currLifetime=(float)scoreLifetimes[i];
					
					currLifetime+=deltaTime;
					
					scoreLifetimes[i]=currLifetime;
					
					if(currLifetime>scoreMaxLifetimeSecs)
					{
						
						Destroy(gobj);
						scoreGameObjects.RemoveAt(i);
						scoreLifetimes.RemoveAt(i);
					}
				 }
			}
		}
	  }
	  
	  /// <summary>
	  /// Spawns a floating score popup at the given object's ground position, tilted 40 degrees and
	  /// turned to face back, and registers it for HandleScores. Scores other than 50, 100, 200 or
	  /// 500 print a message and spawn nothing.
	  /// </summary>
	  public virtual void DisplayScore (int score,Transform transform)
	  {
		GameObject gobj=null;
		
		Vector3 spawnPos=transform.position;
		spawnPos.y=0.1f;
		
		var rot = Quaternion.Euler( 40, 180, 0);
		
		if(score==50)
			gobj=(GameObject)Instantiate(score50Gobj,spawnPos,rot);
		else if(score==100)
			gobj=(GameObject)Instantiate(score100Gobj,spawnPos,rot);
		else if(score==200)
			gobj=(GameObject)Instantiate(score200Gobj,spawnPos,rot);
		else if(score==500)
			gobj=(GameObject)Instantiate(score500Gobj,spawnPos,rot);
		else 
		{	print("inst return");
			return;
		}
		
		float tmp=0.0f;
		
		// The lifetime and the object are pushed together so their indices match in HandleScores.
		scoreLifetimes.push(tmp);
		
		scoreGameObjects.push(gobj);  //new gobj to be removed after score time is up

	 }
	  
	  /// <summary>
	  /// Starts a UFO attack unless a UFO is already active. The UFO appears 8 units further along
	  /// z than the triggering object at ufoHeight, then heads for a point near the players
	  /// starting from zero speed.
	  /// </summary>
	  public virtual void LaunchUfo (Transform collObj) //entity that launches ufo attacked
	  {
		if(ufoActive==true) //one ufo att at time only
			return;
		
		ufoActive=true;
		ufoLifetime=ufoLifeDuration;
		
		Vector3 spawnPos=new Vector3(collObj.position.x, ufoHeight, collObj.position.z+8);
        Quaternion spawnRot = Quaternion.AngleAxis(0, Vector3.up); 
		
		ufoInstance=Instantiate(gobjUfo,spawnPos,spawnRot) as GameObject;
		
		//Set to first state
		currUfoState=UFO_STATE_MOVETOPOS;
		
		ufoMoveTarget=CalcUfoMoveToPosition();
		
		ufoVelocityPerSec=0;
		
		if(GetGlobalSfxSetting()){
                ufoInstance.GetComponent<AudioSource>().volume=GetGlobalSfxVolume();
                ufoInstance.GetComponent<AudioSource>().Play();
					}
	  }
	  
	  /// <summary>
	  /// Advances both UFO bombs and then the UFO state machine by one frame. Update calls it while
	  /// not paused.
	  /// </summary>
	  public virtual void HandleUfo (float deltaTime)
	  {
		float dist=0.0f;
		RaycastHit hit=new RaycastHit();
		
		if(ufoBomb1Active)
		{
			//handle ufo bomb
				Debug.DrawRay(ufoBomb1Gobj.transform.position,ufoBomb1Gobj.transform.forward*(ufoBomb1Speed*deltaTime));	
				
				// The ray reaches as far as the bomb will move this frame, so a hit along that
				// step is caught before the move that would pass through it.
				if (Physics.Raycast(ufoBomb1Gobj.transform.position,ufoBomb1Gobj.transform.forward,out hit,1.0f*ufoBomb1Speed*deltaTime))
				{
					//Handle collision with player
					ufo1HandleBulletCollisionComponent.HandleCollisionContact(hit.collider);
					
					ufoBomb1Active=false;
					Destroy(ufoBomb1Gobj);
				}
				else
				{
					// With no hit, the bomb advances along its forward axis and speeds up by
					// bombAcceleration per frame until it reaches bombMaxVelocity.
					ufoBomb1Gobj.transform.position=ufoBomb1Gobj.transform.position +(ufoBomb1Gobj.transform.forward*ufoBomb1Speed*deltaTime);
				
					ufo1HandleBulletCollisionComponent=(HandleBulletCollision)ufoBomb1Gobj.GetComponent(typeof(HandleBulletCollision));
						
					ufoBomb1Speed+=bombAcceleration;
					if(ufoBomb1Speed>bombMaxVelocity)
						ufoBomb1Speed=bombMaxVelocity;					
				}

		}
		if(ufoBomb2Active)
		{
			//handle ufo bomb
				Debug.DrawRay(ufoBomb2Gobj.transform.position,ufoBomb2Gobj.transform.forward*(ufoBomb2Speed*deltaTime));	
				
				if (Physics.Raycast(ufoBomb2Gobj.transform.position,ufoBomb2Gobj.transform.forward,out hit,1.0f*ufoBomb2Speed*deltaTime))
				{
					//Handle collision with player
					ufo2HandleBulletCollisionComponent.HandleCollisionContact(hit.collider);
					
					ufoBomb2Active=false;
					Destroy(ufoBomb2Gobj);
				}
				else
				{
					ufoBomb2Gobj.transform.position=ufoBomb2Gobj.transform.position +(ufoBomb2Gobj.transform.forward*ufoBomb2Speed*deltaTime);
						
					ufoBomb2Speed+=bombAcceleration;
					if(ufoBomb2Speed>bombMaxVelocity)
						ufoBomb2Speed=bombMaxVelocity;					
				}

		}
		
		//UFO STATE MACHINE
		
		if(ufoActive)
		{
			
			//handle sounds for ufo
			
			if(GetGlobalSfxSetting())
				if(ufoInstance.GetComponent<AudioSource>().isPlaying==true)
					
					ufoInstance.GetComponent<AudioSource>().volume=GetGlobalSfxVolume();
				else
				{
					ufoInstance.GetComponent<AudioSource>().volume=GetGlobalSfxVolume();
					ufoInstance.GetComponent<AudioSource>().Play();
				}
			else
				ufoInstance.GetComponent<AudioSource>().volume=0.0f;
						
			if(currUfoState==UFO_STATE_MOVETOPOS)
			{
				// In MOVETOPOS the UFO moves toward its target. MoveTowards never overshoots, and
				// once within 0.01 units the UFO starts acquiring.
				ufoInstance.transform.position=Vector3.MoveTowards(ufoInstance.transform.position,ufoMoveTarget,ufoVelocityPerSec*deltaTime);
				
				dist=Vector3.Distance(ufoInstance.transform.position,ufoMoveTarget);
				
				if(dist<0.01)
				{
					//Reached position
					currUfoState=UFO_STATE_ACQUIRE;
					ufoStateChangeMark=0.0f;
				}
				else
				{
					ufoVelocityPerSec+=ufoAccelPerSec;
					if(ufoVelocityPerSec>ufoMaxVelocityPerSec)
						ufoVelocityPerSec=ufoMaxVelocityPerSec;
				}
			}

			else if(currUfoState==UFO_STATE_ACQUIRE)
			{
				// ACQUIRE waits a quarter second, then SHOOT waits another 1.25 seconds before
				// firing.
				if(ufoStateChangeMark>0.25f)
				{
					currUfoState=UFO_STATE_SHOOT;
					ufoStateChangeMark=0.0f;
				}
			}

			else if(currUfoState==UFO_STATE_SHOOT)
			{
				if(ufoStateChangeMark>1.25f)
				{
					//Launch bomb at players
					//Use current pos of player rather than to be predicted since we want to punish the player standing still

					if(player1Active && ufoBomb1Active==false)
					{
						ufoBomb1Active=true;
						//Start from same position
						ufoBomb1Pos=ufoInstance.transform.position;
						ufoBomb1Pos.y-=1.0f;
						//Spawn rot
						Vector3 dif=player1Gobj.transform.position-ufoBomb1Pos;
						Quaternion rot=new Quaternion();
						rot.SetLookRotation(dif,Vector3.up);	
						ufoBomb1Gobj=Instantiate(gobjUfoBomb,ufoBomb1Pos,rot) as GameObject;
	
						ufo1HandleBulletCollisionComponent=(HandleBulletCollision)ufoBomb1Gobj.GetComponent(typeof(HandleBulletCollision));
	
						// A new bomb starts at one step of acceleration.
						ufoBomb1Speed=bombAcceleration;
						
						ufo1HandleBulletCollisionComponent.SetShooterID(enemyUfoID);//UFO-ID
					}
					
					if(player2Active && ufoBomb2Active==false)
					{
						ufoBomb2Active=true;
						
						//Start from same position
						ufoBomb2Pos=ufoInstance.transform.position;
						ufoBomb2Pos.y-=1.0f;

						//Spawn rot
						var dif2=player2Gobj.transform.position-ufoBomb2Pos;
						
						Quaternion rot2=new Quaternion();
						rot2.SetLookRotation(dif2,Vector3.up);	
						
						ufoBomb2Gobj=Instantiate(gobjUfoBomb,ufoBomb2Pos,rot2) as GameObject;
	
						ufo2HandleBulletCollisionComponent=(HandleBulletCollision)ufoBomb2Gobj.GetComponent(typeof(HandleBulletCollision));
	
						ufoBomb2Speed=bombAcceleration;
						
						ufo2HandleBulletCollisionComponent.SetShooterID(enemyUfoID);//UFO-ID
					}

					// After firing, the UFO picks a new target near the players and starts moving
					// at one acceleration step, repeating until its lifetime runs out.
					currUfoState=UFO_STATE_MOVETOPOS;

					ufoMoveTarget=CalcUfoMoveToPosition();
					ufoStateChangeMark=0.0f;
					ufoVelocityPerSec=ufoAccelPerSec;
				}
			}

			else if(currUfoState==UFO_STATE_FLOATOFF)
			{
					//Float off
				ufoInstance.transform.position=Vector3.MoveTowards(ufoInstance.transform.position,ufoMoveTarget,ufoVelocityPerSec*deltaTime);
				
				dist=Vector3.Distance(ufoInstance.transform.position,ufoMoveTarget);
				
				// The UFO is removed once the remaining distance falls below its current speed
				// value.
				if(dist<ufoVelocityPerSec)
				{
					//off screen
					ufoActive=false;
					
					if(ufoInstance.GetComponent<AudioSource>().isPlaying==true)
						ufoInstance.GetComponent<AudioSource>().Stop();
					Destroy(ufoInstance);
				}
				else
				{
					// While floating off, the UFO speeds up at one fifth of its normal
					// acceleration per frame.
					ufoVelocityPerSec+=ufoAccelPerSec/5.0f; //accelarate away
				}
			}
			
			ufoLifetime-=deltaTime;
			
			//Approaching final time, set flyoff state
			
			if(ufoLifetime<=0.0f)
			{
				// When the lifetime runs out, the UFO stops and heads straight up to 15 units
				// above ufoHeight. The state timer no longer advances, so no further bombs are
				// fired.
				if(currUfoState!=UFO_STATE_FLOATOFF)
				{
					
					ufoVelocityPerSec=0;
					currUfoState=UFO_STATE_FLOATOFF;

					ufoMoveTarget=ufoInstance.transform.position;
					ufoMoveTarget.y=ufoHeight+15;

				}
			}
			else
				ufoStateChangeMark+=deltaTime;
		}
	 }
	  
	  /// <summary>
	  /// Returns a target at ufoHeight above the single active player, or at the midpoint of both
	  /// tanks when both or neither are active, shifted by a random offset of up to 0.5 units in x
	  /// and z.
	  /// </summary>
	  public virtual Vector3 CalcUfoMoveToPosition ()
	  {
		Vector3 calcMoveToPos=new Vector3();
		
		Vector2 randomMoveToOffset=new Vector2(Random.Range(-0.5f,0.5f),Random.Range(-0.5f,0.5f));
		
		if(player1Active && !player2Active)
		{	
			calcMoveToPos.x= player1Gobj.transform.position.x;
	      	calcMoveToPos.y=ufoHeight; //keep the height constant
			calcMoveToPos.z=player1Gobj.transform.position.z;
		}
		else if(!player1Active && player2Active)
		{
			calcMoveToPos.x= player2Gobj.transform.position.x;
	      	calcMoveToPos.y=ufoHeight; //keep the height constant
			calcMoveToPos.z=player2Gobj.transform.position.z;
		}
		else
		{
			calcMoveToPos.x=(player1Gobj.transform.position.x+player2Gobj.transform.position.x)/2;
	      	calcMoveToPos.y=ufoHeight; //keep the height constant
			calcMoveToPos.z=(player1Gobj.transform.position.z+player2Gobj.transform.position.z)/2;
		}
		
		calcMoveToPos.x+=randomMoveToOffset.x;
		calcMoveToPos.z+=randomMoveToOffset.y;
		
		return calcMoveToPos;
	  }
	  
	  public virtual void HandleUfoBombDestroyed (GameObject gobj)
	  {
		// Called when a UFO bomb is destroyed elsewhere. The matching slot is freed so HandleUfo
		// stops moving it and a new bomb can be fired.
		if(ufoBomb1Active && gobj==ufoBomb1Gobj)
			ufoBomb1Active=false;
		else if(ufoBomb2Active && gobj==ufoBomb2Gobj)
		{
			ufoBomb2Active=false;
		}
	  }
	  
	  public virtual float GetElapsedTime ()
	  {
		return elapsedTime;
	  }
	  
	  public virtual GameObject GetPlayerGobj (int playerNr)
	  {
		if(playerNr==1)
			return player1Gobj;
		else if(playerNr==2)
			return player2Gobj;
       return null;
	  }
	  
	  /// <summary>
	  /// Warps the players into a base. The input block is set, the entry screen shows for 2.5
	  /// seconds, the tanks are moved and the base countdown starts. The block is lifted at the
	  /// end.
	  /// </summary>
	  public virtual IEnumerator HandlePlayerWarpToBaseGrab (Transform player1WarpTarget,Transform player2WarpTarget)
	  {
		GameObject grabBaseGuiGobj=GameObject.Find("pfBaseGrabUI");		  
		HandleBaseGrabUI grabBaseGuiScript=(HandleBaseGrabUI)grabBaseGuiGobj.GetComponent(typeof(HandleBaseGrabUI));

		isWarping=true;
		
		grabBaseGuiScript.ShowBaseEntry(true);		
		yield return new WaitForSeconds(2.5f);
		grabBaseGuiScript.ShowBaseEntry(false);
		
		HandleWarpToPosition(player1WarpTarget,player2WarpTarget);

		grabBaseGuiScript.StartCountdown();
		
		isWarping=false;
	  }
	  
	  /// <summary>
	  /// Warps the players out of a base. The countdown stops and the exit screen shows for 2.5
	  /// seconds, then the bonus is either banked or dropped and the tanks are moved.
	  /// </summary>
	  public virtual IEnumerator HandlePlayerWarpFromBaseGrab (Transform player1WarpTarget,Transform player2WarpTarget)
	  {
		GameObject grabBaseGuiGobj=GameObject.Find("pfBaseGrabUI");		  
		HandleBaseGrabUI grabBaseGuiScript=(HandleBaseGrabUI)grabBaseGuiGobj.GetComponent(typeof(HandleBaseGrabUI));

		isWarping=true;

		grabBaseGuiScript.StopCountdown();
		
		grabBaseGuiScript.ShowBaseExit(true);
		yield return new WaitForSeconds(2.5f);
		grabBaseGuiScript.ShowBaseExit(false);
		
		grabBaseGuiScript.ResetCountdownDisplay();
		
		// If the countdown ran down the base was lost, so both players lose their unbanked bonus.
		// Otherwise both bonuses go into the scores.
		if(grabBaseGuiScript.HasCountdownRunDown()==false ) //Base target was not overun and captured
			ApplyPlayersBonusScore();
		else
			ResetPlayersBonusScore();
		
		HandleWarpToPosition(player1WarpTarget,player2WarpTarget);
		
		isWarping=false;
	  }
	  
	  public virtual void HandleWarpToPosition (Transform player1WarpTarget,Transform player2WarpTarget)
	  {
		
		//Update location data	  	
		player1Gobj.transform.position=player1WarpTarget.transform.position;
		player1Gobj.transform.rotation=player1WarpTarget.transform.rotation;
		
		if(player2Active)
		{
			player2Gobj.transform.position=player2WarpTarget.transform.position;
			player2Gobj.transform.rotation=player2WarpTarget.transform.rotation;
		}
	  }
	  
	  public virtual float GetPlayerEnergyLevel (int playerID)
	  {
		// Inactive players read as 0 energy.
		if(playerID==1 && player1Active)
			return player1Energy;
		else if(playerID==2 && player2Active)
			return player2Energy;
		return 0;
	  }
	  
	  public virtual int GetCurrentLevel ()
	  {
		return currLevel;
	  }
	  public virtual float GetPlayerShotPowerFactor (int playerID)
	  {
		// Each shot power level adds 25 percent: level 5 gives 1.0 + 5 * 0.25 = 2.25. Other IDs
		// get 1.0.
		if(playerID==1)
			return 1.0f+p1_shot_pwr_level*0.25f; 
		else if(playerID==2)
			return 1.0f+p2_shot_pwr_level*0.25f; 
		return 1.0f;
	  }
	  
	  public virtual bool GetGlobalSfxSetting ()
	  {
		// Sound settings come from the pause screen component found in Start. Each sound effect
		// call checks the setting before playing.
		return pauseComponent.GetSfxSetting();
	  }
	  
	  public virtual float GetGlobalSfxVolume ()
	  {
		// Pause menu volumes are scaled to one fifth, so a setting of 1.0 plays at 0.2.
		return pauseComponent.GetSfxVolume()*0.2f;
	  }
	  
	  public virtual bool GetGlobalMusicSetting ()
	  {
		return pauseComponent.GetMusicSetting();
	  }
	  
	  public virtual float GetGlobalMusicVolume ()
	  {
		return pauseComponent.GetMusicVolume()*0.2f;
	  }
	  
	  public virtual int GetPlayerSmartBombNos (int playerID)
	  {
		if(playerID==1)
			return player1Smarts;
		else if(playerID==2)
			return player2Smarts;
		return 0;
	  }
	  
	  public virtual int GetPlayerCannonBombNos (int playerID)
	  {
		if(playerID==1)
			return player1Cannons;
		else if(playerID==2)
			return player2Cannons;
		return 0;
	  }
	  
	  /// <summary>
	  /// These counts never go below 0 here. The bomb buttons in Update decrement the counts
	  /// themselves after checking them.
	  /// </summary>
	  public virtual void DecPlayerSmartBombNos (int playerID)
	  {
		if(playerID==1 && player1Smarts>0)
			player1Smarts--;
		else if(playerID==2 && player2Smarts>0)
			player2Smarts--;
	  }
	  public virtual void DecPlayerCannonBombNos (int playerID)
	  {		
		if(playerID==1 && player1Cannons>0)
			player1Cannons--;
		else if(playerID==2 && player2Cannons>0)
			player2Cannons--;
	  }
	  
	  /// <summary>
	  /// Other components call these around a smart bomb's lifetime. While the flag is set, Update
	  /// ignores that player's smart bomb button.
	  /// </summary>
	  public virtual void PlayerStartedSmartbomb (int playerID)
	  {
		if(playerID==1)
			isPlayer1SmartBombing=true;
		else if(playerID==2)
			isPlayer2SmartBombing=true;
	  }
	  
	  public virtual void PlayerEndedSmartbomb (int playerID)
	  {
		if(playerID==1)
			isPlayer1SmartBombing=false;
		else if(playerID==2)
			isPlayer2SmartBombing=false;
	  }
	  
	  /// <summary>
	  /// Fires a smart bomb at each enemy tank, missile turret, static tank, rotating turret and
	  /// visible spiral eye within range of the centre. A copy of the bomb prefab is spawned on
	  /// each target and launched at it. With no targets found, four bombs go out to points three
	  /// units away. A launch burst then plays at the firing tank.
	  /// </summary>
	  public virtual void SmartBombEnemyTargets (int playerID, GameObject bombGobj,Transform ctrTransform, float range)
	  {  
		//might make into a loop over list of target tag names. keep like that for now
		
		GameObject[] arrTarget=null;
		float dist=0.0f;
		GameObject gobj=null;
		HandleSmartBomb hsmbomb=null;
		int hitNr=0;
		
		arrTarget=GameObject.FindGameObjectsWithTag("enemyTank");
		
		foreach (GameObject gobjTmp in arrTarget)
		{
			dist=Vector3.Distance(ctrTransform.position,gobjTmp.transform.position);

			if(dist<=range)
			{
				gobj=Instantiate(bombGobj,gobjTmp.transform.position,gobjTmp.transform.rotation) as GameObject; //sometimes sunk below ground level
				
				hsmbomb=(HandleSmartBomb)gobj.GetComponent(typeof (HandleSmartBomb));
				
				// Only launched bombs count as hits. A prefab without HandleSmartBomb still leaves
				// its copy in the scene but does not count.
				if(hsmbomb!=null)
				{
					hsmbomb.Launch(playerID,gobjTmp.transform,0.0f);
					hitNr++;
				}
			}
		}
		
		arrTarget=GameObject.FindGameObjectsWithTag("enemyMissileTurretRotate");
		
		foreach (GameObject gobjTmp in arrTarget)
		{
			dist=Vector3.Distance(ctrTransform.position,gobjTmp.transform.position);

			if(dist<=range)
			{
				gobj=Instantiate(bombGobj,gobjTmp.transform.position,gobjTmp.transform.rotation) as GameObject; //sometimes sunk below ground level
				
				hsmbomb=(HandleSmartBomb)gobj.GetComponent(typeof (HandleSmartBomb));
				
				if(hsmbomb!=null)
				{
					hsmbomb.Launch(playerID,gobjTmp.transform,0.0f);
					hitNr++;
				}
			}
		}

		arrTarget=GameObject.FindGameObjectsWithTag("staticEnemyTank");
		
		foreach (GameObject gobjTmp in arrTarget)
		{
			dist=Vector3.Distance(ctrTransform.position,gobjTmp.transform.position);

			if(dist<=range)
			{
				gobj=Instantiate(bombGobj,gobjTmp.transform.position,gobjTmp.transform.rotation) as GameObject;
				
				hsmbomb=(HandleSmartBomb)gobj.GetComponent(typeof (HandleSmartBomb));
				
				if(hsmbomb!=null)
				{
					hsmbomb.Launch(playerID,gobjTmp.transform,0.0f);
					hitNr++;
				}
			}
		}	

		arrTarget=GameObject.FindGameObjectsWithTag("enemyTurretRotate");
		
		foreach (GameObject gobjTmp in arrTarget)
		{
			dist=Vector3.Distance(ctrTransform.position,gobjTmp.transform.position);

			if(dist<=range)
			{
				gobj=Instantiate(bombGobj,gobjTmp.transform.position,gobjTmp.transform.rotation) as GameObject;
				
				hsmbomb=(HandleSmartBomb)gobj.GetComponent(typeof (HandleSmartBomb));
				
				if(hsmbomb!=null)
				{
					hsmbomb.Launch(playerID,gobjTmp.transform,0.0f);
					hitNr++;
				}
			}
		}

		arrTarget=GameObject.FindGameObjectsWithTag("bossSpiralEye");
		
		foreach (GameObject gobjTmp in arrTarget)
		{
			// A spiral eye whose renderer is disabled is skipped.
			if(gobjTmp.GetComponent<Renderer>().enabled==true)
			{
				dist=Vector3.Distance(ctrTransform.position,gobjTmp.transform.position);
	
				if(dist<=range)
				{
					gobj=Instantiate(bombGobj,gobjTmp.transform.position,gobjTmp.transform.rotation) as GameObject;
					
					hsmbomb=(HandleSmartBomb)gobj.GetComponent(typeof (HandleSmartBomb));
					
					if(hsmbomb!=null)
					{
						hsmbomb.Launch(playerID,gobjTmp.transform,0.0f);
						hitNr++;
					}
				}
			}
		}

		// With no target in range, four helper objects are placed three units from the centre
		// along +z, +x, -z and -x, and a bomb is launched at each of them.
		if(hitNr==0){ 
			//force fire 4 no targets
			//north
			GameObject p=new GameObject();
			p.transform.position=ctrTransform.position;
			Vector3 pPos=p.transform.position;
			pPos.z+=3;
			p.transform.position=pPos;
			
			gobj=Instantiate(bombGobj,p.transform.position,p.transform.rotation) as GameObject;
			
			hsmbomb=(HandleSmartBomb)gobj.GetComponent(typeof (HandleSmartBomb));
			if(hsmbomb!=null)
				hsmbomb.Launch(playerID,p.transform,0.0f);
			
			//east
			GameObject p1=new GameObject();
			p1.transform.position=ctrTransform.position;	
			Vector3 p1Pos=p1.transform.position;
			p1Pos.x+=3;
			p1.transform.position=p1Pos;
			
			gobj=Instantiate(bombGobj,p1.transform.position,p1.transform.rotation) as GameObject;
				
			hsmbomb=(HandleSmartBomb)gobj.GetComponent(typeof (HandleSmartBomb));
			if(hsmbomb!=null)
				hsmbomb.Launch(playerID,p1.transform,0.0f);
			
			//west
			GameObject p2=new GameObject();
			p2.transform.position=ctrTransform.position;	
			Vector3 p2Pos=p2.transform.position;
			p2Pos.z-=3;
			p2.transform.position=p2Pos;
		
			gobj=Instantiate(bombGobj,p2.transform.position,p2.transform.rotation) as GameObject;
				
			hsmbomb=(HandleSmartBomb)gobj.GetComponent(typeof (HandleSmartBomb));
			if(hsmbomb!=null)
				hsmbomb.Launch(playerID,p2.transform,0.0f);
			
			//south
			GameObject p3=new GameObject();
			p3.transform.position=ctrTransform.position;	
			Vector3 p3Pos=p3.transform.position;
			p3Pos.x-=3;
			p3.transform.position=p3Pos;
			p3Pos=p3.transform.position;
			p3Pos.z=ctrTransform.position.z;
			p3.transform.position=p3Pos;
			
			gobj=Instantiate(bombGobj,p3.transform.position,p3.transform.rotation) as GameObject;
				
			hsmbomb=(HandleSmartBomb)gobj.GetComponent(typeof (HandleSmartBomb));
			if(hsmbomb!=null)
				hsmbomb.Launch(playerID,p3.transform,0.0f);
			
			if(GetGlobalSfxSetting()){
                GetComponent<AudioSource>().volume=GetGlobalSfxVolume();
                GetComponent<AudioSource>().PlayOneShot(playerHitSoundEffect);
					}
		}
	  

		// The launch burst comes from the tank of the given player. For player 1 it is skipped if
		// the tank physics component is missing.
		if(playerID==1 && player1ControlPlayerTankPhysicsComponent!=null)
		{
			LaunchBurst(smartBombBurstSpawn,player1ControlPlayerTankPhysicsComponent.GetBurstLaunchPosition());
		}
		else if(playerID==2)
		{
			LaunchBurst(smartBombBurstSpawn,player2ControlPlayerTankPhysicsComponent.GetBurstLaunchPosition());
		}
	  }
	  
	  public virtual void PlayerStartedCannonbomb (int playerID)
	  {
		if(playerID==1)
			isPlayer1CannonBombing=true;
		else if(playerID==2)
			isPlayer2CannonBombing=true;
	  }
	  
	  public virtual void PlayerEndedCannonbomb (int playerID)
	  {
		if(playerID==1)
			isPlayer1CannonBombing=false;
		else if(playerID==2)
			isPlayer2CannonBombing=false;
	  }
	  
	  /// <summary>
	  /// Spawns the cannon bomb prefab at the launch transform and launches it for the given
	  /// player. The launch burst plays only when the prefab carries HandleCannonBomb.
	  /// </summary>
	  public virtual void LaunchCannonBomb (int playerID, Transform launchTransform,GameObject bombGobj)
	  {
		GameObject gobj=null;
		HandleCannonBomb cannonBombScript=null;
		gobj=Instantiate(bombGobj,launchTransform.position,launchTransform.rotation) as GameObject; 

		cannonBombScript=(HandleCannonBomb)gobj.GetComponent(typeof (HandleCannonBomb));
		
		if(cannonBombScript!=null)
		{
			cannonBombScript.Launch(playerID);

			if(playerID==1 && player1ControlPlayerTankPhysicsComponent!=null)
			{
				LaunchBurst(cannonBombBurstSpawn,player1ControlPlayerTankPhysicsComponent.GetBurstLaunchPosition());
			}
			else if(playerID==2)
			{
				LaunchBurst(cannonBombBurstSpawn,player2ControlPlayerTankPhysicsComponent.GetBurstLaunchPosition());
			}
		}
	  }
	  public virtual void LaunchBurst (GameObject spawnGobj, Vector3 spawnPosition)
	  {
		//For scaled burst size
		float spread=50.0f; //instead of *10.,bc point out there so far out may not register
		// The burst direction is a random point in the horizontal plane, up to 50 units from the
		// centre, so both its heading and its length vary from one burst to the next.
		Vector2 xz=Random.insideUnitCircle*spread; 
		Vector3 direction;
		direction.x=xz.x;
		direction.y=0;
		direction.z=xz.y;

		GameObject gobj=Instantiate(spawnGobj,spawnPosition,Random.rotation) as GameObject;
		if(gobj!=null) 
		{
			BurstHandler bh=(BurstHandler)gobj.GetComponent(typeof(BurstHandler));	
		
			if(bh!=null)
				bh.Launch(direction);
		}
	
	  }
	  
	  /// <summary>
	  /// Plays the burst shown when a shield absorbs a hit, at the tank's burst launch position. If
	  /// neither branch finds a position, the burst spawns at the world origin.
	  /// </summary>
	  public virtual void LaunchShieldBurst (int playerID)
	  {
		Vector3 pos=Vector3.zero;
		
		if(playerID==1 && player1ControlPlayerTankPhysicsComponent!=null)
		{
			pos=player1ControlPlayerTankPhysicsComponent.GetBurstLaunchPosition();
		}
		else if(playerID==2)
		{
			pos=player2ControlPlayerTankPhysicsComponent.GetBurstLaunchPosition();
		}
		
		GameObject gobj=Instantiate(shieldBurstSpawn,pos,Random.rotation) as GameObject;
		if(gobj!=null) 
		{
			BurstHandler bh=(BurstHandler)gobj.GetComponent(typeof(BurstHandler));	
		
			if(bh!=null)
			{
				//For scaled burst size
				float spread=50.0f; //instead of *10.,bc point out there so far out may not register
				// Same random direction as in LaunchBurst: a point up to 50 units out in the XZ
				// plane.
				Vector2 xz=Random.insideUnitCircle*spread; 
				Vector3 direction;
				direction.x=xz.x;
				direction.y=0;
				direction.z=xz.y;
				
				bh.Launch(direction);
			}
		}
	  }
	  
}
