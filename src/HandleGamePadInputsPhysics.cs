/*
 * Drives the rigidbody from axis input each physics step: AxisY pushes along local back/forward
 * and AxisX turns it about local up.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class HandleGamePadInputsPhysics : UnityEngine.MonoBehaviour{
	public HandleGamePadInputsPhysics(){
	}
	
	public virtual void Update(){
	}
	
	public virtual void FixedUpdate(){
		rigidbody.AddRelativeForce(-Vector3.forward * Input.GetAxis("AxisY"));
		rigidbody.AddRelativeTorque(Vector3.up * Input.GetAxis("AxisX"));
	}
}
