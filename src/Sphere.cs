/*
 * Eases this object toward end, or toward end2 after it hits an object named "hit", which also
 * logs "Game over!".
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Sphere : UnityEngine.MonoBehaviour{
	public Transform start;
	
	public Transform end;
	
	public Transform end2;
	
	public bool isGoingBack;
	
	public Sphere(){
	}
	
	public virtual void Update(){
		if (!isGoingBack)
		{
			// Lerp by deltaTime covers that fraction of the remaining gap each frame. At 60 fps
			// this is about 1/60, so the object slows as it nears the target.
			transform.position = Vector3.Lerp(transform.position, end.position, Time.deltaTime);
		}
		else
		{
			transform.position = Vector3.Lerp(transform.position, end2.position, Time.deltaTime);
		}
	}
	
	public virtual void OnCollisionEnter(Collision collision){
		if (collision.gameObject.name == "hit")
		{
			isGoingBack = true;
		}
		if (collision.gameObject.name == "hit")
		{
			Debug.Log("Game over!");
		}
	}
}
