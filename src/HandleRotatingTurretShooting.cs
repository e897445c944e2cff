/*
 * Sweeps a turret until a target comes near, then fires bullets that it moves and expires itself.
 * Update first advances existing bullets. It then measures the distances to two targets. If either
 * is within maxSensorRange, it fires at most once every pauseFire seconds. Otherwise it rotates
 * the turret. bulletGameObjects and bulletLifetimes are parallel lists: each push and RemoveAt
 * must hit both at the same index.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class HandleRotatingTurretShooting : UnityEngine.MonoBehaviour{
	public GameObject turret;
	
	public GameObject turretGunTip;
	
	public GameObject targetObj1;
	
	public GameObject targetObj2;
	
	public float rotateDegPerSec = 90;
	
	/// <summary>
	/// Starts at 0, so the first shot can happen only once Time.time passes 3 seconds.
	/// </summary>
	private float lastFire;
	
	private float pauseFire = 3f;
	
	public GameObject bulletGobj;
	
	private UnityScript.Lang.Array bulletGameObjects = new UnityScript.Lang.Array();
	
	private UnityScript.Lang.Array bulletLifetimes = new UnityScript.Lang.Array();
	
	/// <summary>
	/// At bulletSpeed 3.5 this gives a range of about 3.5 × 1.75 ≈ 6.1 units, just beyond the
	/// 6-unit sensor range.
	/// </summary>
	private float bulletMaxLifetimeSecs = 1.75f;
	
	private float bulletSpeed = 3.5f;
	
	private float maxSensorRange = 6;
	
	public virtual void Start(){
	}
	
	public virtual void Update(){
		float deltaTime = Time.deltaTime;
		HandleBullets(deltaTime);
		bool targetInRange = false;
		Vector3 offset1 = targetObj1.transform.position - turret.transform.position;
		// Euclidean distance computed by hand; it equals the magnitude of the offset.
		Vector3 squared1 = new Vector3(Mathf.Pow(offset1.x, 2f), Mathf.Pow(offset1.y, 2f), Mathf.Pow(offset1.z, 2f));
		float distance1 = Mathf.Sqrt(squared1.x + squared1.y + squared1.z);
		Vector3 offset2 = targetObj2.transform.position - turret.transform.position;
		Vector3 squared2 = new Vector3(Mathf.Pow(offset2.x, 2f), Mathf.Pow(offset2.y, 2f), Mathf.Pow(offset2.z, 2f));
		float distance2 = Mathf.Sqrt(squared2.x + squared2.y + squared2.z);
		if (distance1 < maxSensorRange || !(distance2 >= maxSensorRange))
		{
			targetInRange = true;
		}
		if (targetInRange)
		{
			if (lastFire + pauseFire < Time.time)
			{
				bulletLifetimes.push(0f);
				GameObject item = (GameObject)UnityEngine.Object.Instantiate(bulletGobj, turretGunTip.transform.position, turretGunTip.transform.rotation);
				bulletGameObjects.push(item);
				lastFire = Time.time;
			}
		}
		else
		{
			float rotation = rotateDegPerSec * deltaTime;
			// Sweeps about the turret's local z axis at 90 degrees per second while no target is
			// near.
			turret.transform.Rotate(0, 0, rotation);
		}
	}
	
	public virtual void HandleBullets(float deltaTime){
		if (bulletGameObjects.length >= 1)
		{
			// Iterates backwards so that RemoveAt only shifts entries that have already been
			// visited.
			for (int i = bulletGameObjects.length - 1; i >= 0; i--)
			{
				GameObject bullet = bulletGameObjects[i] as GameObject;
				// Entries whose GameObject was destroyed elsewhere are dropped from both lists.
				if (!bullet)
				{
					((System.Collections.CollectionBase)bulletGameObjects).RemoveAt(i);
					((System.Collections.CollectionBase)bulletLifetimes).RemoveAt(i);
				}
				else
				{
					bullet.transform.position = bullet.transform.position + bullet.transform.forward * bulletSpeed * deltaTime;
					float lifetime = Convert.ToSingle(bulletLifetimes[i]) + deltaTime;
					bulletLifetimes[i] = lifetime;
					if (lifetime > bulletMaxLifetimeSecs)
					{
						UnityEngine.Object.Destroy(bullet);
						((System.Collections.CollectionBase)bulletGameObjects).RemoveAt(i);
						((System.Collections.CollectionBase)bulletLifetimes).RemoveAt(i);
					}
				}
			}
		}
	}
}
