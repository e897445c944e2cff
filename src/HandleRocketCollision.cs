/*
 * Handles a projectile's hits. When its trigger meets a player tank, it spawns the player
 * explosion and calls that tank's ControlPlayerTankPhysics.HandleBulletHit. Any other collider
 * that is not a projectile gets a barrier explosion and is reported to the shared descriptor for
 * scoring. HandleNonCollisionExpire lets other code show the barrier explosion when the projectile
 * ends without a hit. The shooter ID is only stored for callers to read and plays no part in the
 * hit logic.
 */
using System;
using UnityEngine;

[Serializable]
public class HandleRocketCollision : MonoBehaviour {
	public GameObject barrierExplosion;
	public GameObject playerExplosion;
	GameObject gameDescriptor;
	HandleGameDescriptor handleGameDescriptorComponent;
	int shooterID;

	public virtual void Start () {
		gameDescriptor = GameObject.Find("GameDescriptor");
		handleGameDescriptorComponent = (HandleGameDescriptor)gameDescriptor.GetComponent("HandleGameDescriptor");

	} // Start

	public virtual void OnTriggerEnter (Collider other) {
		HandleCollisionContact(other);
	} // OnTriggerEnter

	public virtual void HandleCollisionContact (Collider collisionInfo) {
		if (gameObject) {
			if (collisionInfo.tag == "Player") {
				Instantiate(playerExplosion, transform.position, transform.rotation);
				ControlPlayerTankPhysics controlPlayerTankPhysicsComponent = (ControlPlayerTankPhysics)collisionInfo.gameObject.GetComponent("ControlPlayerTankPhysics");
				controlPlayerTankPhysicsComponent.HandleBulletHit();
			} // player
			else {
				// Contacts with other bullets or rockets return early, so projectiles pass through
				// each other with no explosion or score.
				if (collisionInfo.tag == "bullet" || collisionInfo.tag == "rocket") {
					return;
				} // no hit with bullets / rockets
				Instantiate(barrierExplosion, transform.position, transform.rotation);

				// score
				handleGameDescriptorComponent.HandleShotBarrierHit();
			} // not player (door/wall)
		} // hit

	} // HandleCollisionContact

	public virtual void HandleNonCollisionExpire () {
		Instantiate(barrierExplosion, transform.position, transform.rotation);
	} // HandleNonCollisionExpire

	/// <summary>
	/// Until this is called, the shooter ID stays at its default of 0.
	/// </summary>
	public virtual void SetShooterID (int pID) {
		shooterID = pID;
	} // SetShooterID

	public virtual int GetShooterID () {
		return shooterID;
	} // GetShooterID
	
} // HandleRocketCollision
