/*
 * Runs an enemy gun turret that sweeps, turns onto the nearer tank that a ray shows in sight, and
 * fires single bullets from one gun tip, which it then moves itself. Update advances all bullets
 * through HandleBullets before it runs the current state: scan, then a one-frame acquire, then
 * fire, which waits out its cooldown and returns to scan. Each bullet gets this turret's shooter
 * ID of 3 before it enters the parallel bullet and lifetime lists. Energy lost in HandleBulletHit
 * ends the turret once it reaches zero, and its bullets are cleared first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class HandleRotatingTurretShootingAim: MonoBehaviour
{
	/// <summary>
	/// Written onto every bullet this turret fires; HandleBulletHit here scales damage only for
	/// shooters 1 and 2, so 3 falls under the flat case.
	/// </summary>
	private int enemyID = 3;
	
    public GameObject turret;
	public GameObject turretGunTip;
	
	private GameObject targetObj1;
	private GameObject targetObj2;
	
	/// <summary>
	/// Slower than the missile turret's 120 degrees per second: a 1.5-degree step at 60 frames per
	/// second.
	/// </summary>
	private float rotateDegPerSec = 90.0f;
	private float lastFire;
	/// <summary>
	/// Start replaces this 3.0, and the 0.5 below, with values based on the level.
	/// </summary>
	private float pauseFire = 3.0f;
	private float aquirePause = 0.5f;
	
	public GameObject bulletGobj;
	/// <summary>
	/// Paired by index with bulletLifetimes; every insertion and removal touches both lists.
	/// </summary>
	private List<GameObject> bulletGameObjects = new List<GameObject>();
	private List<float> bulletLifetimes = new List<float>();
	private float bulletMaxLifetimeSecs = 1.75f;
	private float bulletSpeed;
	
	private float maxSensorRange = 6.0f;
	
	private int stateScan;
	private int stateAquire = 1;
	private int stateFire = 2;
	
	private int currState;
	
	private int validTargetNr;
	private Vector3 validTargetVector;
	private float currTurretAngle;
	private float currAngleToTarget;
	private Vector3 currCrossToTarget;
	private float targetAngDiff;
	private float angleBetweenVectors;
	
	public AudioClip shotSoundEffect;
  	private bool isPlayingTurretTurnSoundEffect = false;
	
	private float enemyHitEnergyLoss = 100.0f;
	private float enemyTurretEnergy = 100.0f;
	
	private GameObject gameDescriptor;
	private HandleGameDescriptor handleGameDescriptorComponent;	

  	public virtual void Start() 
  	{
	    gameDescriptor = GameObject.Find("GameDescriptor");
    	handleGameDescriptorComponent = (HandleGameDescriptor)gameDescriptor.GetComponent(typeof(HandleGameDescriptor));
		
		targetObj1 = GameObject.Find("pfBlueTank");
		targetObj2 = GameObject.Find("pfRedTank");
		
		// At level 4, bullets fly at 6 + 0.44 = 6.44 units per second and the cooldown is 2 - 0.2
		// = 1.8 seconds.
		bulletSpeed = 6.0f+(handleGameDescriptorComponent.GetCurrentLevel()*0.11f);
		pauseFire = 2.0f-(handleGameDescriptorComponent.GetCurrentLevel()*0.05f);
		aquirePause = 0.5f-(handleGameDescriptorComponent.GetCurrentLevel()*0.03f);
	}

	public virtual void Update() 
	{
		if(handleGameDescriptorComponent.isGamePaused == true || handleGameDescriptorComponent.isWarping == true) return;
	
		// coop added: this fix is for starting the coop game with one player
		if(handleGameDescriptorComponent.player2Active == true && targetObj2 == null)
		{
			targetObj2 = GameObject.Find("pfRedTank");
		}
		
		float delta = Time.deltaTime;
		
		// Bullets advance on every unpaused frame, before the state logic runs.
		HandleBullets(delta);
		
		if(currState == stateScan) HandleStateScan(delta);
		else if(currState == stateAquire) HandleStateAquire(delta);
		else if(currState == stateFire) HandleStateFire(delta);		
	}

	public virtual void HandleStateScan(float currDelta)
	{
		// Becomes true if either tank within sensor range is seen by its ray; the nearer tank is
		// picked afterwards.
		bool vecOneFound = false;
		// 1000 lies outside maxSensorRange and marks a tank that is absent or, after its ray,
		// hidden.
		float dist1 = 1000.0f;
		if(targetObj1!=null) dist1 = Vector3.Distance(targetObj1.transform.position, turret.transform.position);
		float dist2 = 1000.0f;
		if(targetObj2!=null) dist2 = Vector3.Distance(targetObj2.transform.position, turret.transform.position);
		float rotDegPerDelta = rotateDegPerSec*currDelta;
		
		RaycastHit rcHitInfo = new RaycastHit();
		
		Vector3 watcherPosition = new Vector3();
		Vector3 watcherForward = new Vector3();
		
		if(dist1 < maxSensorRange)
		{
			watcherPosition = this.transform.position;
			// The sight ray leaves 0.5 above this object with no length limit; a first hit tagged
			// Player is a sighting, and a ray that hits nothing marks none and leaves the distance
			// unchanged.
			watcherPosition.y = watcherPosition.y+0.5f;
			watcherForward = targetObj1.transform.position - this.transform.position;
			if(Physics.Raycast(watcherPosition, watcherForward, out rcHitInfo))
			{
				if(rcHitInfo.transform.gameObject.tag.Equals("Player"))
				{
					vecOneFound = true;
				}
				// A tank behind a wall counts as out of range, so a tank in sight is chosen.
				else dist1 = 1000.0f;
			}
		}
		if(dist2 < maxSensorRange)
		{
			watcherPosition = this.transform.position;
			watcherPosition.y = watcherPosition.y+0.5f;
			watcherForward = targetObj2.transform.position - this.transform.position;
			if(Physics.Raycast(watcherPosition, watcherForward, out rcHitInfo))
			{
				if(rcHitInfo.transform.gameObject.tag.Equals("Player"))
				{
					vecOneFound = true;
				}
				else dist2 = 1000.0f;
			}
		}
		
		float myAngleDegPerDelta;
		
		if(vecOneFound == true)
		{
			// A tie in distance, or a nearer tank whose player is inactive, picks no tank, so the
			// turret keeps sweeping.
			if(dist1 < dist2 && handleGameDescriptorComponent.player1Active == true)
			{
				validTargetNr = 1;
				Vector3 distToTarget = targetObj1.transform.position - turret.transform.position;
				validTargetVector = distToTarget.normalized;
			}
			else if(dist2 < dist1 && handleGameDescriptorComponent.player2Active == true)
			{
				validTargetNr = 2;
				Vector3 distToTarget = targetObj2.transform.position - turret.transform.position;
				validTargetVector = distToTarget.normalized;
			}
			else
			{
				vecOneFound = false;
			}
			
			if(vecOneFound == true)
			{
				currTurretAngle = turret.transform.rotation.eulerAngles.y;
				// The unsigned angle from world -Z is signed using the cross product's y, which
				// equals minus the target's x. A target along -X gives 90 with a positive y, the
				// yaw that points local -Z at -X.
				angleBetweenVectors = Vector3.Angle(-Vector3.forward, validTargetVector);
				currCrossToTarget = Vector3.Cross(-Vector3.forward, validTargetVector);
				if(currCrossToTarget.y <= 0)
				{
					currAngleToTarget = -angleBetweenVectors;
					while(currAngleToTarget < 0) currAngleToTarget += 360;
				}
				else
				{
					currAngleToTarget = angleBetweenVectors;
				}
				// The wrap keeps the difference within (-180, 180]: a target at 10 and a turret at
				// 300 give -290, then 70.
				targetAngDiff = currAngleToTarget-currTurretAngle;
				while(targetAngDiff <= -180.0f) targetAngDiff += 360.0f;
				while(targetAngDiff > 180.0f) targetAngDiff -= 360.0f;
				
				// The turn is limited to one frame's step. Once the remaining angle fits in a
				// step, the turret snaps onto the target and enters the acquire state.
				if(targetAngDiff <= -rotDegPerDelta)
				{
					myAngleDegPerDelta = -rotDegPerDelta;
				}
				else if(targetAngDiff >= rotDegPerDelta)
				{
					myAngleDegPerDelta = rotDegPerDelta;
				}
				else
				{
					myAngleDegPerDelta = targetAngDiff;
					currState = stateAquire;
				}
					
				turret.transform.Rotate(0, myAngleDegPerDelta, 0);
				
    			// The flag is raised even with sound effects off, so the setting is read once per
    			// turn.
    			if (!isPlayingTurretTurnSoundEffect)
    			{
    			  if(handleGameDescriptorComponent.GetGlobalSfxSetting())
    			  {
    			    this.audio.volume = handleGameDescriptorComponent.GetGlobalSfxVolume();
    			    this.audio.Play();
    			  }
    			  isPlayingTurretTurnSoundEffect = true;
    			}				
			}
		}
		else
		{
			if (isPlayingTurretTurnSoundEffect == true)
			{
			  this.audio.Stop();
			  isPlayingTurretTurnSoundEffect = false;
			}
			
			// Without a target, the turret sweeps in the positive direction at full speed.
			turret.transform.Rotate(0, rotDegPerDelta, 0);
		}
		
	}	
	
	/// <summary>
	/// Stops the turn sound and hands over to fire on the next frame.
	/// </summary>
	public virtual void HandleStateAquire(float currDelta)
	{
		if (isPlayingTurretTurnSoundEffect == true)
		{
		  this.audio.Stop();
		  isPlayingTurretTurnSoundEffect = false;
		}
		
		currState = stateFire;
	}
	
	public virtual void HandleStateFire(float currDelta)
	{
		// With lastFire at 0, the first shot waits for the game clock to pass pauseFire; the
		// turret holds still in this state meanwhile.
		if (lastFire+pauseFire < Time.time)
		{
			handleGameDescriptorComponent.HandleEnemyFiring();
			
			bulletLifetimes.Add(0.0f);
			
			GameObject newBullet = (GameObject)Instantiate(bulletGobj, turretGunTip.transform.position, turretGunTip.transform.rotation);
			
			// The ID is set before the bullet joins the list, so it is already in place when
			// HandleBullets reports the bullet's contact.
			HandleBulletCollision handleBulletCollision = (HandleBulletCollision)newBullet.GetComponent(typeof(HandleBulletCollision));
		    handleBulletCollision.SetShooterID(enemyID);
			
			bulletGameObjects.Add(newBullet);
			
			lastFire = Time.time;
			currState = stateScan;
		}
		
	}
	
	public virtual void HandleBullets(float deltaTime)
	{
		if(bulletGameObjects.Count >= 1)
    	{
	      	// Iterates from the end so that removals do not skip entries.
	      	for(int i=bulletGameObjects.Count-1; i>=0; --i)
	      	{
	        	GameObject c_obj = bulletGameObjects[i];
	        	if(c_obj == null)
	        	{
	          		bulletGameObjects.RemoveAt(i);
	          		bulletLifetimes.RemoveAt(i);
		  		}
		  		else
		  		{
				
					RaycastHit rcHitInfo = new RaycastHit();
					// The ray is as long as this frame's movement, so contact is found before the
					// bullet moves past the collider.
					if(Physics.Raycast(c_obj.transform.position, c_obj.transform.forward, out rcHitInfo, bulletSpeed * deltaTime))
					{
				        HandleBulletCollision handleBulletCollision = (HandleBulletCollision)c_obj.GetComponent(typeof(HandleBulletCollision));
			        	handleBulletCollision.HandleCollisionContact(rcHitInfo.collider);
				
	          			GameObject.Destroy(c_obj);
	          			bulletGameObjects.RemoveAt(i);
	          			bulletLifetimes.RemoveAt(i);
					}
					else
					{
						c_obj.transform.position += c_obj.transform.forward * bulletSpeed * deltaTime;
						// An unblocked bullet expires after 1.75 seconds, which at level 4 is
						// about 6.44 × 1.75 ≈ 11.3 units of travel.
						float bulletLifetime = (float)bulletLifetimes[i];
						bulletLifetime += deltaTime; 
						bulletLifetimes[i] = bulletLifetime;
		            	if(bulletLifetime > bulletMaxLifetimeSecs)
		            	{
		              		GameObject.Destroy(c_obj);
		              		bulletGameObjects.RemoveAt(i);
		              		bulletLifetimes.RemoveAt(i);
		            	}
					}
				}
	      	}
    	}
	}

	public virtual void HandleBulletHit(int shooterID)
	{
		// Player shooters 1 and 2 deal 100 scaled by their shot power factor, and everyone else
		// deals a flat 100, which equals the full starting energy.
		if(shooterID==1 || shooterID == 2) 
		    enemyTurretEnergy -= enemyHitEnergyLoss * handleGameDescriptorComponent.GetPlayerShotPowerFactor(shooterID);
		else
		    enemyTurretEnergy -= enemyHitEnergyLoss;
		
		if(enemyTurretEnergy <= 0)
		{
			// The bullets depend on this component's HandleBullets for movement and expiry, so
			// they are destroyed along with the turret.
			ClearAllBullets();
			GameObject.Destroy(this.gameObject);
		}
	}

	public virtual void ClearAllBullets()
	{
    	for(int i = bulletGameObjects.Count-1;i>=0;i--)
    	{
      		GameObject c_obj = bulletGameObjects[i];
      		// Only live bullets are destroyed and removed; null entries stay behind.
      		if(c_obj)
      		{
        		GameObject.Destroy(c_obj);
        		
        		bulletGameObjects.RemoveAt(i);
        		bulletLifetimes.RemoveAt(i);
      		}
    	}
	}	
}
