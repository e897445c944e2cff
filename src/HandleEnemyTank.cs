/*
 * Enemy tank AI that cycles through scan, approach, acquire and fire states, then returns to scan.
 * It also owns the bullets it fires and moves them itself each frame with raycasts. Start must run
 * before Update, because it fetches the game descriptor and the two player tanks and scales bullet
 * speed and fire pause by level. HandleBulletHit drains energy, and at zero the tank destroys
 * itself together with its live bullets.
 */
using UnityEngine;
using UnityScript.Lang;
[System.Serializable]
public class HandleEnemyTank : MonoBehaviour{
	private GameObject targetObj1;
	private GameObject targetObj2;
	private int enemyID;
	public GameObject bulletGobj = null;
	public GameObject tankBody = null;
	public GameObject tankTurret = null;
	private GameObject tankTurretGunTip;
	public GameObject turretGunTip1 = null;
	public GameObject turretGunTip2 = null;
	private float enemyHitEnergyLoss;
	private float enemyTurretEnergy;
	private float maxSensorRange;
	private float maxFireRange;
	private int stateScan;
	private int stateApproach;
	private int stateAquire;
	private int stateFire;
	private int currState;
	private int validTargetNr;
	private Vector3 validTargetVector;
	private Vector3 validTargetPosition;
	/// <summary>
	/// Parallel lists: index i in both always describes the same bullet, so every push and RemoveAt
	/// is done on both.
	/// </summary>
	private Array bulletGameObjects;
	private Array bulletLifetimes;
	private float bulletMaxLifetimeSecs;
	private float bulletSpeed;
	private float lastFire;
	private float pauseFire;
	private float aquirePause;
	private float rotateDegPerSec;
	private float speedUnitsPerSec;
	private GameObject gameDescriptor;
	private HandleGameDescriptor handleGameDescriptorComponent;
	public HandleEnemyTank(){
		// Passed to every bullet fired, which keeps enemy shots apart from player IDs 1 and 2.
		enemyID = 3;
		enemyHitEnergyLoss = 100;
		enemyTurretEnergy = 100;
		maxSensorRange = 6;
		maxFireRange = 3.0f;
		stateApproach = 1;
		stateAquire = 2;
		stateFire = 3;
		// stateScan is never assigned and stays 0, so the tank starts in scan.
		currState = stateScan;
		bulletGameObjects = new Array();
		bulletLifetimes = new Array();
		bulletMaxLifetimeSecs = 1.75f;
		bulletSpeed = 3.5f;
		rotateDegPerSec = 120;
		speedUnitsPerSec = 2.5f;
	}
	public virtual void  Start(){
		gameDescriptor = GameObject.Find("GameDescriptor");
		handleGameDescriptorComponent = (HandleGameDescriptor)(gameDescriptor.GetComponent(typeof(HandleGameDescriptor)));
		targetObj1 = GameObject.Find("pfBlueTank");
		targetObj2 = GameObject.Find("pfRedTank");
		tankTurretGunTip = turretGunTip1;
		// These override the constructor's bullet speed. For example, level 10 gives a speed of
		// 7.1 and a pause of 1.5 s, while from level 40 on the pause is 0 or less, so the tank
		// fires on every frame it spends in the fire state.
		bulletSpeed = 6.0f + handleGameDescriptorComponent.GetCurrentLevel() * 0.11f;
		pauseFire = 2.0f - handleGameDescriptorComponent.GetCurrentLevel() * 0.05f;
		aquirePause = 0;
	}
	public virtual void  Update(){
		if (handleGameDescriptorComponent.isGamePaused || handleGameDescriptorComponent.isWarping) {
			return;
		}
		// The red tank may join after Start, so the lookup is retried every frame until it
		// succeeds.
		if (handleGameDescriptorComponent.player2Active && targetObj2 == null) {
			targetObj2 = GameObject.Find("pfRedTank");
		}
		var currDelta = new float();
		currDelta = Time.deltaTime;
		// Bullets advance in every state, before the state step runs.
		HandleBullets(currDelta);
		if (currState == stateScan) {
			HandleStateScan(currDelta);
		}else {
			if (currState == stateApproach) {
				HandleStateApproach(currDelta);
			}else {
				if (currState == stateAquire) {
					HandleStateAquire(currDelta);
				}else {
					if (currState == stateFire) {
						HandleStateFire(currDelta);
					}
				}
			}
		}
	}
	public virtual void  HandleStateScan( float currDelta  ){
		var foundTarget = false;
		var distance1 = new float();
		distance1 = Vector3.Distance(targetObj1.transform.position, gameObject.transform.position);
		var distance2 = new float();
		// A missing second tank is placed far beyond the sensor range, so it is never chosen.
		distance2 = 1000.0f;
		if (targetObj2 != null) {
			distance2 = Vector3.Distance(targetObj2.transform.position, gameObject.transform.position);
		}
		var maxTurningStep = new float();
		maxTurningStep = rotateDegPerSec * currDelta;
		var colliderHit = new RaycastHit();
		var collisionDirection = new Vector3();
		var collisionDirection2 = new Vector3();
		if (distance1 < maxSensorRange) {
			collisionDirection = transform.position;
			collisionDirection.y += 0.5f;
			collisionDirection2 = targetObj1.transform.position - transform.position;
			// The ray starts 0.5 above the tank's origin. If it hits nothing at all, both the
			// distance and foundTarget are left unchanged.
			if (Physics.Raycast(collisionDirection, collisionDirection2, out colliderHit)) {
				if (colliderHit.transform.gameObject.tag.Equals("Player")) {
					foundTarget = true;
				}else {
					// A tank behind a wall counts as out of range, so a tank in sight is chosen.
					distance1 = 1000.0f;
				}
			}
		}
		if (distance2 < maxSensorRange) {
			collisionDirection = transform.position;
			collisionDirection.y += 0.5f;
			collisionDirection2 = targetObj2.transform.position - transform.position;
			if (Physics.Raycast(collisionDirection, collisionDirection2, out colliderHit)) {
				if (colliderHit.transform.gameObject.tag.Equals("Player")) {
					foundTarget = true;
				}else {
					distance2 = 1000.0f;
				}
			}
		}
		var doRotate = new float();
		if (foundTarget) {
			// The nearer active tank is chosen. Equal distances, or a nearer tank whose player is
			// inactive, leave no target for this frame.
			if (distance1 < distance2 && handleGameDescriptorComponent.player1Active) {
				validTargetNr = 1;
				var diffVector = new Vector3();
				diffVector = (targetObj1.transform.position) - (gameObject.transform.position);
				validTargetVector = diffVector.normalized;
				validTargetPosition = targetObj1.transform.position;
			}else {
				if (distance2 < distance1 && handleGameDescriptorComponent.player2Active) {
					validTargetNr = 2;
					var diffVector2 = new Vector3();
					diffVector2 = (targetObj2.transform.position) - (gameObject.transform.position);
					validTargetVector = diffVector2.normalized;
					validTargetPosition = targetObj2.transform.position;
				}else {
					foundTarget = false;
				}
			}
			if (foundTarget) {
				var currAngle = new float();
				currAngle = gameObject.transform.rotation.eulerAngles.y;
				var angleTarget = new float();
				// The heading is measured from world -Z, because the tank drives along its
				// -forward. For a target along +X, the angle is 90 and the cross product's y is
				// -1, giving 270; at a yaw of 270 the tank's -forward points along +X.
				angleTarget = Vector3.Angle(-Vector3.forward, validTargetVector);
				var cp = new Vector3();
				cp = Vector3.Cross(-Vector3.forward, validTargetVector);
				var angleTarget2 = new float();
				if (cp.y <= 0) {
					angleTarget2 = -angleTarget;
					while (angleTarget2 < 0) {
						angleTarget2 += 360;
					}
				}else {
					angleTarget2 = angleTarget;
				}
				var angleDiff = new float();
				// The difference is wrapped into (-180, 180] so the tank turns the short way. For
				// example, target 10 and current 350 give -340, which wraps to 20.
				angleDiff = angleTarget2 - currAngle;
				while (angleDiff <= -180) {
					angleDiff += 360;
				}
				while (angleDiff > 180) {
					angleDiff -= 360;
				}
				// Turning is capped per frame, for example 2° at 60 fps. The state switches to
				// approach only in the frame where the remaining angle fits in one step.
				if (angleDiff <= - maxTurningStep) {
					doRotate = -maxTurningStep;
				}else {
					if (angleDiff >= maxTurningStep) {
						doRotate = maxTurningStep;
					}else {
						doRotate = angleDiff;
						currState = stateApproach;
					}
				}
				gameObject.transform.Rotate(0, doRotate, 0);
			}
		}
	}
	public virtual void  HandleStateApproach( float currDelta  ){
		var distanceTarget = new float();
		// validTargetPosition is a snapshot taken during scan, so the tank drives toward where the
		// target was, not where it is now.
		distanceTarget = Vector3.Distance(validTargetPosition, gameObject.transform.position);
		if (distanceTarget < maxFireRange) {
			currState = stateAquire;
		}else {
			var movingSpeed = new Vector3();
			movingSpeed = gameObject.transform.forward * - speedUnitsPerSec * currDelta;
			gameObject.transform.position = gameObject.transform.position + movingSpeed;
		}
	}
	/// <summary>
	/// No work is done here; the tank moves on to fire in the next frame.
	/// </summary>
	public virtual void  HandleStateAquire( float currDelta  ){
		currState = stateFire;
	}
	public virtual void  HandleStateFire( float currDelta  ){
		// lastFire starts at 0, so the first shot is possible once Time.time passes pauseFire. The
		// tank stays in the fire state until it shoots, then goes back to scan and alternates gun
		// tips.
		if (lastFire + pauseFire < Time.time) {
			handleGameDescriptorComponent.HandleEnemyFiring();
			bulletLifetimes.push(0.0f);
			var bulletGobj2 = (GameObject)Instantiate(bulletGobj, tankTurretGunTip.transform.position, tankTurretGunTip.transform.rotation);
			var handleBulletCollision = (HandleBulletCollision)(bulletGobj2.GetComponent(typeof(HandleBulletCollision)));
			handleBulletCollision.SetShooterID(enemyID);
			bulletGameObjects.push(bulletGobj2);
			lastFire = Time.time;
			currState = stateScan;
			if (tankTurretGunTip.Equals(turretGunTip1)) {
				tankTurretGunTip = turretGunTip2;
			}else {
				tankTurretGunTip = turretGunTip1;
			}
		}
	}
	public virtual void  HandleBullets( float deltaTime  ){
		// The loop walks backwards so that RemoveAt never shifts an index that has not been
		// visited yet.
		if (bulletGameObjects.length >= 1) {
			var iter = bulletGameObjects.length - 1;
			while (iter >= 0) {
				var currIterObj = (GameObject)(bulletGameObjects[iter]);
				if (currIterObj == null) {
					bulletGameObjects.RemoveAt(iter);
					bulletLifetimes.RemoveAt(iter);
				}else {
					var colliderHit = new RaycastHit();
					// The ray length equals this frame's travel, so a contact is found before the
					// bullet could step past it. The bullet's own contact handler then runs and
					// the bullet is destroyed.
					if (Physics.Raycast(currIterObj.transform.position, currIterObj.transform.forward, out colliderHit, bulletSpeed * deltaTime)) {
						var handleBulletCollision = (HandleBulletCollision)(currIterObj.GetComponent(typeof(HandleBulletCollision)));
						handleBulletCollision.HandleCollisionContact(colliderHit.collider);
						Destroy(currIterObj);
						bulletGameObjects.RemoveAt(iter);
						bulletLifetimes.RemoveAt(iter);
					}else {
						currIterObj.transform.position = currIterObj.transform.position + currIterObj.transform.forward * bulletSpeed * deltaTime;
						var bulletLifetimeCurr = (float)(bulletLifetimes[iter]);
						bulletLifetimeCurr += deltaTime;
						bulletLifetimes[iter] = bulletLifetimeCurr;
						// At level 0 (speed 6) this caps a bullet's range at about 6 × 1.75 = 10.5
						// units.
						if (bulletLifetimeCurr > bulletMaxLifetimeSecs) {
							Destroy(currIterObj);
							bulletGameObjects.RemoveAt(iter);
							bulletLifetimes.RemoveAt(iter);
						}
					}
				}
				iter--;
			}
		}
	}
	public virtual void  HandleBulletHit( int shooterID  ){
		if (shooterID == 1 || shooterID == 2) {
			// Energy and loss are both 100, so one unscaled hit destroys the tank, while a player
			// factor of 0.5 needs two hits.
			enemyTurretEnergy -= enemyHitEnergyLoss * handleGameDescriptorComponent.GetPlayerShotPowerFactor(shooterID);
		}else {
			enemyTurretEnergy -= enemyHitEnergyLoss;
		}
		if (enemyTurretEnergy <= 0) {
			// The bullets are destroyed with the tank, since their movement is driven from this
			// tank's HandleBullets.
			ClearAllBullets();
			Destroy(gameObject);
		}
	}
	public virtual void  ClearAllBullets(){
		var iter = bulletGameObjects.length - 1;
		while (iter >= 0) {
			var currIterObj = (GameObject)(bulletGameObjects[iter]);
			if (currIterObj) {
				Destroy(currIterObj);
				bulletGameObjects.RemoveAt(iter);
				bulletLifetimes.RemoveAt(iter);
			}
			iter--;
		}
	}
}
