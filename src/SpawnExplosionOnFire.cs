/*
 * On each release of Fire1, spawns a copy of gobj with a random offset, yaw and flattened scale.
 * Each spawn then shifts the next one 1 unit along x.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class SpawnExplosionOnFire : UnityEngine.MonoBehaviour{
	public GameObject gobj;
	
	private float xAxis;
	
	public virtual void Update(){
		if (Input.GetButtonUp("Fire1") && gobj != null)
		{
			// i and j fall in [-0.5, 0.5), jittering x around xAxis and z around 0.
			float i = -.5f + UnityEngine.Random.value;
			float j = -.5f + UnityEngine.Random.value;
			Vector3 position = new Vector3(xAxis + i, 1f, j);
			float angle = UnityEngine.Random.value * 360f;
			Quaternion quaternion = Quaternion.identity;
			quaternion.eulerAngles = new Vector3(0, angle, 0);
			GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(gobj, position, quaternion);
			// Scales x and z from 0.5 up to 1 while keeping y at 1.
			float scale = 0.5f + UnityEngine.Random.value * 0.5f;
			gameObject.transform.localScale = new Vector3(scale, 1f, scale);
			xAxis++;
		}
	}
}
