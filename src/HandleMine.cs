/*
 * Acts as a mine: on any trigger entry it removes itself. When the entering collider is tagged
 * Player, it first spawns the explosion prefab at its own position and calls that tank's
 * ControlPlayerTankPhysics.HandleMineHit.
 */
using System;
using UnityEngine;

[Serializable]
public class HandleMine : MonoBehaviour {
	GameObject gameDescriptor;
	HandleGameDescriptor handleGameDescriptorComponent;

	public GameObject mineExplosion;

	public virtual void Start () {
		gameDescriptor = GameObject.Find("GameDescriptor");
		handleGameDescriptorComponent = (HandleGameDescriptor)gameDescriptor.GetComponent("HandleGameDescriptor");
		
	} // Start
	
	public virtual void OnTriggerEnter (Collider collisionInfo) {
		if (gameObject) {
			if (collisionInfo.tag == "Player") {
				Instantiate(mineExplosion, transform.position, transform.rotation);
				ControlPlayerTankPhysics controlPlayerTankPhysicsComponent = (ControlPlayerTankPhysics)collisionInfo.gameObject.GetComponent("ControlPlayerTankPhysics");
				controlPlayerTankPhysicsComponent.HandleMineHit();
			}
			// Destroy runs for any collider, not just players, so the mine vanishes without an
			// explosion when anything else enters it.
			Destroy(gameObject);
		}
	} // OnTriggerEnter

} // HandleMine
