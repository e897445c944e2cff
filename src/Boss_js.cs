/*
 * Moves the object forward at 5 units per second every frame. While a Player is assigned and the
 * renderer is visible, it fires a volley of three Bullet copies at most once every 1.5 s. One
 * bullet aims at the player and the other two aim 10 units to either side of the player along x.
 * Each bullet is tagged "Enemy".
 */
using System;

[Serializable]
public class Boss_js : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject Bullet;
	public UnityEngine.GameObject Player;
	private float bulletTimer;

	public virtual void  Update()
	{
		transform.Translate(UnityEngine.Vector3.forward * 5F * UnityEngine.Time.deltaTime);
		if (Player)
		{
			UnityEngine.GameObject bullet;
			if (renderer.isVisible)
			{
				// bulletTimer starts at 0, so the first volley waits until Time.time passes 1.5 s.
				// After that, a volley needs strictly more than 1.5 s since the last one.
				if (!(UnityEngine.Time.time <= bulletTimer + 1.5F))
				{
					bullet = (UnityEngine.GameObject) UnityEngine.GameObject.Instantiate(Bullet, transform.position, UnityEngine.Quaternion.identity);
					bullet.transform.LookAt(Player.transform);
					bullet.tag = "Enemy";
					bullet = (UnityEngine.GameObject) UnityEngine.GameObject.Instantiate(Bullet, transform.position, UnityEngine.Quaternion.identity);
					// The side shots keep the player's y and z and shift only x, by -10 here and
					// +10 below.
					float targetX = Player.transform.position.x - 10;
					float targetY = Player.transform.position.y;
					UnityEngine.Vector3 target;
					UnityEngine.Vector3 playerPos = Player.transform.position;
					target = new UnityEngine.Vector3(targetX, targetY, playerPos.z);
					bullet.transform.LookAt(target);
					bullet.tag = "Enemy";
					bullet = (UnityEngine.GameObject) UnityEngine.GameObject.Instantiate(Bullet, transform.position, UnityEngine.Quaternion.identity);
					targetX = Player.transform.position.x + 10;
					targetY = Player.transform.position.y;
					UnityEngine.Vector3 playerPosition = Player.transform.position;
					target = new UnityEngine.Vector3(targetX, targetY, playerPosition.z);
					bullet.transform.LookAt(target);
					bullet.tag = "Enemy";
					bulletTimer = UnityEngine.Time.time;
				}
			}
		}
	}

	public virtual void  Main()
	{
	}
}
