/*
 * A projectile that, once launched, moves along its own forward axis each frame and loses speed at
 * a steady rate until it detonates in place. Launch must run first: it sets the shooter, finds the
 * game descriptor and reports the start, and until then Update and contact handling do nothing
 * because isAlive is false. Trigger contacts are sorted by tag: player tanks take a hit, other
 * projectiles are ignored, enemies are damaged and scored for the shooter, and anything else
 * counts as a barrier. Deactivate destroys the bomb and reports its end to the descriptor.
 */
using UnityEngine;
[System.Serializable]
public class HandleCannonBomb : MonoBehaviour{
	public GameObject barrierExplosion = null;
	public GameObject playerExplosion = null;
	private int shooterID;
	private GameObject gameDescriptor;
	private HandleGameDescriptor handleGameDescriptorComponent;
	private float startVelocityMS;
	private float lossVelocityMS;
	private float detonateVelocityMS;
	private float currVelocity;
	private bool isAlive;
	public HandleCannonBomb(){
		// With these values the bomb flies for (21 - 10) / 7 ≈ 1.57 s and covers about 21t - 3.5t²
		// ≈ 24.4 units before it detonates unaided.
		startVelocityMS = 21;
		lossVelocityMS = 7;
		detonateVelocityMS = 10;
	}
	public virtual void  Start(){
	}
	public virtual void  Update(){
		if (!isAlive) {
			return;
		}
		// The velocity loss is skipped as well, so a paused or warping bomb keeps its speed and
		// resumes where it stopped.
		if (handleGameDescriptorComponent.isGamePaused || handleGameDescriptorComponent.isWarping) {
			return;
		}
		var currDelta = new float();
		currDelta = Time.deltaTime;
		var movingSpeed = new Vector3();
		movingSpeed = gameObject.transform.forward * currVelocity * currDelta;
		gameObject.transform.position = gameObject.transform.position + movingSpeed;
		var velocityLoss = new float();
		velocityLoss = lossVelocityMS * currDelta;
		currVelocity -= velocityLoss;
		// Reaching the threshold counts as a miss: the player explosion is spawned, but nothing is
		// hit and nothing is scored.
		if (currVelocity <= detonateVelocityMS) {
			Explode();
			Deactivate();
		}
	}
	public virtual void  Launch( int newShooterID  ){
		shooterID = newShooterID;
		currVelocity = startVelocityMS;
		gameDescriptor = GameObject.Find("GameDescriptor");
		handleGameDescriptorComponent = (HandleGameDescriptor)(gameDescriptor.GetComponent(typeof(HandleGameDescriptor)));
		// Paired with PlayerEndedCannonbomb in Deactivate; within this class Deactivate runs only
		// while isAlive is true, so each launch reports its end once.
		handleGameDescriptorComponent.PlayerStartedCannonbomb(shooterID);
		isAlive = true;
	}
	public virtual void  Deactivate(){
		isAlive = false;
		Destroy(gameObject);
		// Destroy takes effect after the current update, so this notification still runs on the
		// live component.
		handleGameDescriptorComponent.PlayerEndedCannonbomb(shooterID);
	}
	public virtual void  Explode(){
		Instantiate(playerExplosion, transform.position, transform.rotation);
	}
	public virtual void  ExplodeBarrier(){
		Instantiate(barrierExplosion, transform.position, transform.rotation);
	}
	public virtual void  OnTriggerEnter( Collider other  ){
		HandleCollisionContact(other);
	}
	/// <summary>
	/// Stay repeats every physics step while overlapping; the first contact that the bomb reacts to
	/// ends it, so it scores and explodes once.
	/// </summary>
	public virtual void  OnTriggerStay( Collider other  ){
		HandleCollisionContact(other);
	}
	public virtual void  HandleCollisionContact( Collider collisionInfo  ){
		// Contacts after Destroy has been requested still arrive this frame; isAlive, cleared by
		// Deactivate, screens them out, as Unity's null check screens out destroyed objects.
		if (gameObject && isAlive) {
			// Any collider tagged "Player" takes the hit, whatever shooterID holds.
			if (collisionInfo.tag == "Player") {
				Explode();
				var handleTankPhysics = (ControlPlayerTankPhysics)(collisionInfo.gameObject.GetComponent(typeof(ControlPlayerTankPhysics)));
				handleTankPhysics.HandleBulletHit();
				Deactivate();
			}else {
				// Other projectiles are passed through: the bomb neither explodes nor deactivates,
				// so it keeps flying.
				if (collisionInfo.tag == "bullet" || collisionInfo.tag == "rocket" || collisionInfo.tag == "smartBomb" || collisionInfo.tag == "cannonBomb") {
					return ;
				}else {
					if (collisionInfo.tag == "enemyTurretRotate") {
						Explode();
						handleGameDescriptorComponent.DisplayScore(50, collisionInfo.gameObject.transform);
						handleGameDescriptorComponent.ScoreEnemyTurretHit(shooterID);
						var handleBulletTurret = (HandleRotatingTurretShootingAim)(collisionInfo.gameObject.GetComponent(typeof(HandleRotatingTurretShootingAim)));
						handleBulletTurret.HandleBulletHit(shooterID);
						Deactivate();
					}else {
						if (collisionInfo.tag == "enemyMissileTurretRotate") {
							Explode();
							handleGameDescriptorComponent.DisplayScore(50, collisionInfo.gameObject.transform);
							handleGameDescriptorComponent.ScoreEnemyTurretHit(shooterID);
							var handleBulletTurretMissile = (HandleRotatingTurretMissileAim)(collisionInfo.gameObject.GetComponent(typeof(HandleRotatingTurretMissileAim)));
							handleBulletTurretMissile.HandleBulletHit(shooterID);
							Deactivate();
						}else {
							if (collisionInfo.tag == "enemyTank") {
								// Only shots from IDs 1 or 2 affect enemy tanks; with any other ID
								// the contact is ignored and the bomb flies on.
								if (shooterID == 1 || shooterID == 2) {
									Explode();
									handleGameDescriptorComponent.DisplayScore(200, collisionInfo.gameObject.transform);
									handleGameDescriptorComponent.ScoreEnemyTankHit(shooterID);
									var handleBulletTurretEnemyTank = (HandleEnemyTank)(collisionInfo.gameObject.GetComponent(typeof(HandleEnemyTank)));
									handleBulletTurretEnemyTank.HandleBulletHit(shooterID);
									Deactivate();
								}
							}else {
								if (collisionInfo.tag == "staticEnemyTank") {
									if (shooterID == 1 || shooterID == 2) {
										Explode();
										handleGameDescriptorComponent.DisplayScore(100, collisionInfo.gameObject.transform);
										handleGameDescriptorComponent.ScoreStaticEnemyTankHit(shooterID);
										var handleBulletTurretStaticEnemyTank = (HandleStaticEnemyTank)(collisionInfo.gameObject.GetComponent(typeof(HandleStaticEnemyTank)));
										handleBulletTurretStaticEnemyTank.HandleBulletHit(shooterID);
										Deactivate();
									}
								}else {
									if (collisionInfo.tag == "bossSpiralEye") {
										if (shooterID == 1 || shooterID == 2) {
											Explode();
											handleGameDescriptorComponent.DisplayScore(500, collisionInfo.gameObject.transform);
											handleGameDescriptorComponent.ScoreSpiralEyeHit(shooterID);
											var handleBulletSpiralEyes = (HandleBossSpiralEyes)(collisionInfo.gameObject.GetComponent(typeof(HandleBossSpiralEyes)));
											handleBulletSpiralEyes.HandleBulletHit(shooterID);
											Deactivate();
										}
									}else {
										// Any tag not matched above, including untagged scenery,
										// is treated as a barrier.
										ExplodeBarrier();
										handleGameDescriptorComponent.HandleShotBarrierHit();
										Deactivate();
									}
								}
							}
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Launch overwrites shooterID, so a value set here before Launch does not survive it.
	/// </summary>
	public virtual void  SetShooterID( int pID  ){
		shooterID = pID;
	}
	public virtual int  GetShooterID(){
		return shooterID;
	}
}
