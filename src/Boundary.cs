/*
 * Holds a serializable 2D min and max pair, both starting at zero.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Boundary{
	public Vector2 min;
	
	public Vector2 max;
	
	public Boundary(){
		min = Vector2.zero;
		max = Vector2.zero;
	}
}
