/*
 * Copies the target's position onto this object every frame and, when faceForward is set, its
 * forward direction too.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class FollowTransform : UnityEngine.MonoBehaviour{
	public Transform targetTransform;
	
	public bool faceForward;
	
	private Transform thisTransform;

	public FollowTransform(){
	}
	
	public virtual void Start(){
		// Caches this object's transform once, so Update reuses it each frame.
		thisTransform = transform;
	}

	public virtual void Update(){
		thisTransform.position = targetTransform.position;
		if (faceForward)
		{
			thisTransform.forward = targetTransform.forward;
		}
	}
}
