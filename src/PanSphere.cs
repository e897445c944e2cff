/*
 * Slides this object left by 0.01 units per frame and jumps it back to its starting x once it
 * passes below -5. It prints a message on each collision callback.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class PanSphere : UnityEngine.MonoBehaviour{
	public PanSphere(){
	}
	
	public virtual void Start(){
		// Records the starting x that the wrap-around returns to.
		xPos = transform.position.x;
	}

	private float xPos;

	public virtual void Update(){
		// A fixed step per frame, so the speed depends on frame rate.
		float newX = transform.position.x - 0.01f;
		Vector3 position = transform.position;
		position.x = newX;
		transform.position = position;
		// Negated comparison: it resets when x drops below -5.
		if (!(transform.position.x >= -5f))
		{
			float startX = xPos;
			Vector3 resetPosition = transform.position;
			resetPosition.x = startX;
			transform.position = resetPosition;
		}
	}
	
	public virtual void OnCollisionEnter(Collision collision){
		MonoBehaviour.print("OnCollisionEnter");
	}
	
	public virtual void OnCollisionStay(Collision collision){
		MonoBehaviour.print("OnCollisionStay");
	}
	
	public virtual void OnCollisionExit(Collision collision){
		MonoBehaviour.print("OnCollisionExit");
	}
}
