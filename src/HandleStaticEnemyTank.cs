/*
 * Drives a fixed enemy turret through a scan, approach, aquire and fire cycle against the two
 * player tanks, which it finds by name. Each frame, unless the game is paused or warping, it first
 * moves its own bullets and then runs the handler for the current state. Scan turns the turret
 * toward the nearest visible active player; once it is aimed, approach and aquire confirm range
 * and pass to fire. Fire shoots from two gun tips in turn and returns to scan. Bullets live in two
 * parallel lists, objects and ages, which every removal must keep aligned.
 */
using System;
using UnityEngine;

[System.Serializable]
public class HandleStaticEnemyTank : MonoBehaviour
{
	/// <summary>
	/// Either tank may be null, and scan then treats it as out of range.
	/// </summary>
	private GameObject targetObj1 = null;
	private GameObject targetObj2 = null;
	private int enemyID = 3;
	public GameObject bulletGobj = null;
	public GameObject tankBody = null;
	public GameObject tankTurret = null;
	/// <summary>
	/// Tip the next bullet leaves from; it swaps between the two public tips after each shot.
	/// </summary>
	private GameObject tankTurretGunTip = null;
	public GameObject turretGunTip1 = null;
	public GameObject turretGunTip2 = null;
	private float enemyHitEnergyLoss = 100;
	private float enemyTurretEnergy = 100;
	private float maxSensorRange = 6;
	private int stateScan = 0;
	private int stateApproach = 1;
	private int stateAquire = 2;
	private int stateFire = 3;
	private int currState = 0;
	private int validTargetNr = 0;
	/// <summary>
	/// Set by the last successful scan; approach measures range to this stored position, not to the
	/// tank's current one.
	/// </summary>
	private Vector3 validTargetVector;
	private Vector3 validTargetPosition;
	/// <summary>
	/// Index i of each list describes the same bullet, so entries are always added and removed in
	/// pairs.
	/// </summary>
	private UnityScript.Lang.Array bulletGameObjects = new UnityScript.Lang.Array();
	private UnityScript.Lang.Array bulletLifetimes = new UnityScript.Lang.Array();
	private float bulletMaxLifetimeSecs = 1.75f;
	private float bulletSpeed;
	private float lastFire;
	private float pauseFire = 3;
	private float aquirePause = 0.5f;
	private float rotateDegPerSec = 120;

	private GameObject gameDescriptor = null;
	private HandleGameDescriptor handleGameDescriptorComponent;

	public void Start()
	{
		gameDescriptor = GameObject.Find("GameDescriptor");
		handleGameDescriptorComponent = (HandleGameDescriptor)gameDescriptor.GetComponent(typeof(HandleGameDescriptor));
	
		targetObj1 = GameObject.Find("pfBlueTank");
		targetObj2 = GameObject.Find("pfRedTank");
		
		tankTurretGunTip = turretGunTip1;

		// Both scale with the level: at level 10 the speed is 6 + 1.1 = 7.1 units per second and
		// the fire delay 2 - 0.5 = 1.5 seconds, and the delay reaches 0 at level 40.
		bulletSpeed = 6 + handleGameDescriptorComponent.GetCurrentLevel() * 0.11f;

		pauseFire = 2 - handleGameDescriptorComponent.GetCurrentLevel() * 0.05f;
		aquirePause = 0;
	}

	public void Update()
	{
		if(handleGameDescriptorComponent.isGamePaused == true || handleGameDescriptorComponent.isWarping == true) {
			return;
		}
		
		// Player 2 can join after Start, so the tank is looked up again while it is missing.
		if(handleGameDescriptorComponent.player2Active == true && targetObj2 == null) {
				targetObj2 = GameObject.Find("pfRedTank");
		}
		
		float deltaTime = Time.deltaTime;
	
		// Bullets keep moving while the turret aims, because this runs before any state handler.
		HandleBullets(deltaTime);
	
		if(currState == stateScan) {
			HandleStateScan(deltaTime);
		}
		else if(currState == stateApproach) {
			HandleStateApproach(deltaTime);
		}
		else if(currState == stateAquire) {
			HandleStateAquire(deltaTime);
		}
		else if(currState == stateFire) {
			HandleStateFire(deltaTime);
		}
	}

	public void HandleStateScan(float currDelta)
	{
		bool isVisibleTarget = false;
		// 1000 marks no target and lies well beyond maxSensorRange.
		float targetDist1 = 1000;
		if(targetObj1 != null) {
			targetDist1 = Vector3.Distance(targetObj1.transform.position, gameObject.transform.position);
		}
		float targetDist2 = 1000;
		if(targetObj2 != null) {
			targetDist2 = Vector3.Distance(targetObj2.transform.position, gameObject.transform.position);
		}

		float rotateDeg = rotateDegPerSec * currDelta;

		RaycastHit rayHit = new RaycastHit();
		Vector3 gunTipPosition;
		Vector3 toTargetVector;
		
		if(targetDist1 < maxSensorRange) {
			gunTipPosition = transform.position;
			// The ray starts half a unit above the turret's base and counts only if the first
			// collider it hits carries the Player tag.
			gunTipPosition.y = gunTipPosition.y + 0.5F;
			toTargetVector = targetObj1.transform.position - transform.position;
			if(Physics.Raycast(gunTipPosition, toTargetVector, out rayHit) && rayHit.transform.gameObject.tag.Equals("Player")) {	
				isVisibleTarget = true;
			}
			else {
				// A tank behind a wall counts as out of range, so a tank in sight is chosen.
				targetDist1 = 1000;
			}
		}
	
	    if(targetDist2 < maxSensorRange) {
			gunTipPosition = transform.position;
			gunTipPosition.y = gunTipPosition.y + 0.5F;
			toTargetVector = targetObj2.transform.position - transform.position;
			if(Physics.Raycast(gunTipPosition, toTargetVector, out rayHit) && rayHit.transform.gameObject.tag.Equals("Player")) {	
				isVisibleTarget = true;
			}
			else {
				targetDist2 = 1000;
			}
		}

		float turretRotateValue = 0;

		if(isVisibleTarget) {
			// The nearer tank wins only at a strictly smaller distance and only if its player is
			// active. Equal distances, or a nearer tank whose player is inactive, drop the target
			// entirely.
			if(targetDist1 < targetDist2 && handleGameDescriptorComponent.player1Active) {
				validTargetNr = 1;
				Vector3 toValidTargetVector = targetObj1.transform.position - gameObject.transform.position;
				validTargetVector = toValidTargetVector.normalized;
				validTargetPosition = targetObj1.transform.position;
	        }
	        else if(targetDist2 < targetDist1 && handleGameDescriptorComponent.player2Active) {
				validTargetNr = 2;
				Vector3 toValidTargetVector = targetObj2.transform.position - gameObject.transform.position;
				validTargetVector = toValidTargetVector.normalized;
				validTargetPosition = targetObj2.transform.position;
	        }
	        else {
				isVisibleTarget = false;
			}
	    
			if(isVisibleTarget) {
		        float currTur1RotY = tankTurret.transform.rotation.eulerAngles.y;
		        float tarDeg1 = 0;
				// Converts the target direction into a yaw from 0 to 360 measured from -Z: the
				// unsigned angle takes its sign from the cross product, and negatives wrap by
				// adding 360, so -30 becomes 330.
				float tarDeg = Vector3.Angle(-Vector3.forward, validTargetVector);
				Vector3 tarDir = Vector3.Cross(-Vector3.forward, validTargetVector);
				if(!(tarDir.y > 0)) {
					tarDeg1 = -tarDeg;
					for(; tarDeg1 < 0; tarDeg1 = tarDeg1 + 360) {
					}
				}
				else {
					tarDeg1 = tarDeg;
				}
		        float diff = tarDeg1 - currTur1RotY;
		        
		        // Wraps the difference into (-180, 180] so the turret turns the short way: a
		        // target of 350 with the turret at 10 gives 340, which becomes -20.
		        for(; diff <= -180; diff = diff + 360) {
		        }
		
		        for(; diff > 180; diff = diff - 360) {
		        }
		 
		        // Turns at most rotateDeg per frame, 2 degrees at 60 frames per second; only when
		        // the remaining gap fits in one step does it close the gap and move to approach.
		        if(diff <= -rotateDeg) {
					turretRotateValue = -rotateDeg;
				}
				else if(diff >= rotateDeg) {
					turretRotateValue = rotateDeg;
				}
				else {
					turretRotateValue = diff;
					currState = stateApproach;
				}

				tankTurret.transform.Rotate(0, turretRotateValue, 0);
			}
	    }
	}

	public void HandleStateApproach(float currDelta)
	{
    	float distToTarget = Vector3.Distance(validTargetPosition, gameObject.transform.position);
    	if(distToTarget < maxSensorRange) {
    		currState = stateAquire;
    	}
    	else {
    		currState = stateScan;
    	}
	}

	public void HandleStateAquire(float currDelta)
	{
    	currState = stateFire;
	}
	
	public void HandleStateFire (float currDelta)
	{
    	// Stays in fire without re-aiming until pauseFire seconds have passed since the last shot;
    	// lastFire starts at 0, so the first shot waits until Time.time exceeds pauseFire.
    	if(lastFire + pauseFire < Time.time) {
			handleGameDescriptorComponent.HandleEnemyFiring();
	    	GameObject currBullet = (GameObject)Instantiate(bulletGobj, tankTurretGunTip.transform.position, tankTurretGunTip.transform.rotation);
			HandleBulletCollision handleBulletCollisionComponent = (HandleBulletCollision)currBullet.GetComponent(typeof(HandleBulletCollision));
			// The bullet carries enemyID, 3, as its shooter, and its age starts at 0 in the
			// parallel list.
			handleBulletCollisionComponent.SetShooterID(enemyID);
			
			bulletLifetimes.push(0f);
	    	bulletGameObjects.push(currBullet);
    		lastFire = Time.time;
    		
    		currState = stateScan;
    		
    		if(tankTurretGunTip.Equals(turretGunTip1)) {
    			tankTurretGunTip = turretGunTip2;
    		}
    		else {
		    	tankTurretGunTip = turretGunTip1;
    		}
    	}
	}
	
	public void HandleBullets (float deltaTime)
	{
		if(bulletGameObjects.length >= 1) {
			// Walks backwards so RemoveAt does not shift entries that have not been visited yet.
			for(int i = bulletGameObjects.length-1; i>=0; i--) {
				GameObject currBullet = bulletGameObjects[i] as GameObject;
	
				// In Unity a bullet destroyed elsewhere compares equal to null, so its pair of
				// entries is dropped.
				if(currBullet == null) {
					bulletGameObjects.RemoveAt(i);
					bulletLifetimes.RemoveAt(i);
				}
				else {
					RaycastHit hit = new RaycastHit();
		
					// The cast reaches only as far as the bullet moves this frame, about 0.12
					// units at 7.1 units per second and 60 frames, so a hit is found before the
					// move would pass through the collider.
					if(Physics.Raycast(currBullet.transform.position, currBullet.transform.forward, out hit, bulletSpeed * deltaTime)) {
						HandleBulletCollision handleBulletCollisionComponent = (HandleBulletCollision)currBullet.GetComponent(typeof(HandleBulletCollision));
						handleBulletCollisionComponent.HandleCollisionContact(hit.collider);
						
						Destroy(currBullet);
						bulletGameObjects.RemoveAt(i);
						bulletLifetimes.RemoveAt(i);
					}
					else {
						currBullet.transform.position = currBullet.transform.position + (currBullet.transform.forward * bulletSpeed * deltaTime);
						
						float lifetime = (float) bulletLifetimes[i];
						lifetime += deltaTime;
						bulletLifetimes[i] = lifetime;
						// Bullets older than 1.75 seconds are removed, which limits range to 10.5
						// units at the base speed of 6.
						if(lifetime > bulletMaxLifetimeSecs) {
							Destroy(currBullet);
							bulletGameObjects.RemoveAt(i);
							bulletLifetimes.RemoveAt(i);
						}
					}
				}
			}
		}
	}
	
	public void HandleBulletHit (int shooterID)
	{
		// Player shots are scaled by that player's power factor, and any other shooter deals the
		// full 100; with 100 energy, a factor of 1 or more destroys the turret in one hit.
		if(shooterID == 1 || shooterID == 2) {
			enemyTurretEnergy = enemyTurretEnergy - enemyHitEnergyLoss * handleGameDescriptorComponent.GetPlayerShotPowerFactor(shooterID);
		}
		else {
			enemyTurretEnergy = enemyTurretEnergy - enemyHitEnergyLoss;
		}
		
		if(enemyTurretEnergy <= 0) {	
			// Only HandleBullets here moves these bullets, so they are destroyed first; any left
			// over would stay where they are once this object is gone.
			ClearAllBullets();
			Destroy(gameObject);
		}
	}

	public void ClearAllBullets ()
	{
		for(int i=bulletGameObjects.length-1; i>=0; i--) {
			GameObject currBullet = bulletGameObjects[i] as GameObject;
	
			// Only live bullets are removed; null entries remain in the lists.
			if(currBullet) {
				Destroy(currBullet);
				bulletGameObjects.RemoveAt(i);
				bulletLifetimes.RemoveAt(i);
			}
		}
	}
}
