/*
 * Logs every held gamepad button from Button0 to Button11. It also moves the scene object named
 * "Sphere" along x and z by 0.1 units per unit of axis input each frame.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class HandleGamePadInputs : UnityEngine.MonoBehaviour{
	public HandleGamePadInputs(){
	}
	
	public virtual void Update(){
		if (Input.GetButton("Button0"))
		{
			Debug.Log("Button0");
		}
		if (Input.GetButton("Button1"))
		{
			Debug.Log("Button1");
		}
		if (Input.GetButton("Button2"))
		{
			Debug.Log("Button2");
		}
		if (Input.GetButton("Button3"))
		{
			Debug.Log("Button3");
		}
		if (Input.GetButton("Button4"))
		{
			Debug.Log("Button4");
		}
		if (Input.GetButton("Button5"))
		{
			Debug.Log("Button5");
		}
		if (Input.GetButton("Button6"))
		{
			Debug.Log("Button6");
		}
		if (Input.GetButton("Button7"))
		{
			Debug.Log("Button7");
		}
		if (Input.GetButton("Button8"))
		{
			Debug.Log("Button8");
		}
		if (Input.GetButton("Button9"))
		{
			Debug.Log("Button9");
		}
		if (Input.GetButton("Button10"))
		{
			Debug.Log("Button10");
		}
		if (Input.GetButton("Button11"))
		{
			Debug.Log("Button11");
		}
		if (Input.GetAxis("AxisX") != 0)
		{
			Debug.Log("AxisX");
			// Looks "Sphere" up by name on every access, so that object must exist in the scene or
			// these lines throw.
			float newX = GameObject.Find("Sphere").transform.position.x + (Input.GetAxis("AxisX") * 0.1f);
			Vector3 position = GameObject.Find("Sphere").transform.position;
			position.x = newX;
			GameObject.Find("Sphere").transform.position = position;
		}
		if (Input.GetAxis("AxisY") != 0)
		{
			Debug.Log("AxisY");
			// AxisY is subtracted, so a full positive AxisY (1) moves the sphere 0.1 units toward
			// -z.
			float newZ = GameObject.Find("Sphere").transform.position.z - (Input.GetAxis("AxisY") * 0.1f);
			Vector3 position2 = GameObject.Find("Sphere").transform.position;
			position2.z = newZ;
			GameObject.Find("Sphere").transform.position = position2;
		}
	}
}
