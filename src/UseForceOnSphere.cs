/*
 * Applies body-relative thrust (scale 10) and turning torque about local up (scale 2) from two
 * input axes each physics step.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class UseForceOnSphere : UnityEngine.MonoBehaviour{
	private int forceScale;
	
	private int torqueScale;
	
	public UseForceOnSphere(){
		float force = 10f;
		float torque = 2f;
		// The values are truncated to int on assignment, so 2.5 would become 2.
		forceScale = (int)force;
		torqueScale = (int)torque;
	}
	
	public virtual void Update(){
	}
	
	public virtual void FixedUpdate(){
		// Positive mkForceFwdBack pushes toward the body's local back (-z).
		rigidbody.AddRelativeForce(-Vector3.forward * Input.GetAxis("mkForceFwdBack") * forceScale);
		rigidbody.AddRelativeTorque(Vector3.up * Input.GetAxis("mkForceRightLeft") * torqueScale);
	}
}
