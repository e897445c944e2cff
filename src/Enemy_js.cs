/*
 * Moves forward at 5 units per second each frame. While a Player is set and the renderer is
 * visible, it fires one "Enemy"-tagged Bullet aimed at the player, at most once per 1.5 s.
 */
using System;

[Serializable]
public class Enemy_js : UnityEngine.MonoBehaviour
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
				if (!(UnityEngine.Time.time <= bulletTimer + 1.5F))
				{
					bullet = (UnityEngine.GameObject) UnityEngine.GameObject.Instantiate(Bullet, transform.position, UnityEngine.Quaternion.identity);
					bullet.transform.LookAt(Player.transform);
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
