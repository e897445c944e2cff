/*
 * Pushes the rigidbody in world space from two input axes each physics step, scaled by 10.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class UseForceOnCube : UnityEngine.MonoBehaviour{
	private int forceScale;
	
	private int torqueScale;
	
	public UseForceOnCube(){
		float scale = 10f;
		// The scale is stored as an int, so a fractional value would be truncated.
		forceScale = (int)scale;
		torqueScale = (int)scale;
	}
	
	public virtual void FixedUpdate(){
		// Negated, so positive input pushes toward -z.
		rigidbody.AddForce(-Vector3.forward * Input.GetAxis("mkForceFwdBack") * forceScale);
		rigidbody.AddForce(Vector3.right * Input.GetAxis("mkForceRightLeft") * torqueScale);
	}
}
