using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests : GameTest
{
	/// <summary>
	/// The parent is set before the local pose because the parent setter keeps the world pose, so
	/// the local values must come last to be measured from the parent. A yaw of 180 turns a tip to
	/// face the parent's backward side, which these tests read as the gun side by measuring
	/// -forward.
	/// </summary>
	static GameObject Child(GameObject parent, string name, Vector3 local, float yaw = 0)
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = local;
		go.transform.localRotation = Quaternion.Euler(0, yaw, 0);
		return go;
	}

	/// <summary>
	/// The object is named after its tag. The clip name is what StandIn.Sounds records, as
	/// name@volume, when the clip plays.
	/// </summary>
	static GameObject Enemy(string tag, Vector3 position)
	{
		var go = new GameObject(tag) { tag = tag };
		go.transform.position = position;
		go.AddComponent<SphereCollider>();
		go.AddComponent<AudioSource>().clip = new AudioClip { name = "turn" };
		return go;
	}

	/// <summary>
	/// As a prefab with no parent the object is never active in the hierarchy, so its
	/// HandleRocketCollision is not awoken and Objects never lists it. Only the copies made by
	/// Instantiate, named "rocket(Clone)", take part in play.
	/// </summary>
	static GameObject Rocket()
	{
		GameObject go = StandIn.Prefab("rocket");
		go.tag = "rocket";
		var rocket = go.AddComponent<HandleRocketCollision>();
		rocket.barrierExplosion = Scenes.Explosion("barrierExplosion");
		rocket.playerExplosion = Scenes.Explosion("playerExplosion");
		return go;
	}

	/// <summary>Runs frames and returns where each new object of that name first appeared.</summary>
	static List<Vector3> Spawns(string name, float seconds)
	{
		// Clones already in the scene are marked as seen first, so only objects created during
		// this run are counted.
		var seen = new HashSet<GameObject>(StandIn.Objects.Where(o => o.name == name));
		var spawns = new List<Vector3>();
		// The frame count is truncated: 3.5 seconds gives 210 frames. Each position is read after
		// the frame in which the object appeared.
		for (int n = (int)(seconds * 60); n > 0; n--)
		{
			StandIn.Frame();
			foreach (GameObject go in StandIn.Objects.Where(o => o.name == name).ToList())
				if (seen.Add(go)) spawns.Add(go.transform.position);
		}
		return spawns;
	}

	static HandleGameDescriptor Level()
	{
		HandleGameDescriptor d = LevelTests.PlayLevel();
		// 5.1 seconds at 60 frames a second is 306 frames of play before the test adds anything.
		StandIn.Run(5.1f);
		return d;
	}

	[Fact]
	public void AnEnemyTankSeesTurnsApproachesAndFiresFromAlternatingBarrels()
	{
		HandleGameDescriptor d = Level();
		GameObject enemy = Place(Scenes.EnemyTank(), new Vector3(2, 0, 5));
		float energy = d.player1Energy;
		List<Vector3> shots = Spawns("enemyBullet(Clone)", 3.5f);
		// The tank starts at (2,0,5), about 5.39 from the origin, and must end between 2 and 3.1
		// from it.
		Assert.InRange(Vector3.Distance(enemy.transform.position, Vector3.zero), 2, 3.1f);
		// -position points from the tank to the origin, so the gun side must face the origin
		// within 2 degrees.
		Assert.InRange(Vector3.Angle(-enemy.transform.forward, -enemy.transform.position), 0, 2);
		Assert.Equal(2, shots.Count);
		// Two shots 0.3 to 0.5 apart mean they did not leave from the same point.
		Assert.InRange(Vector3.Distance(shots[0], shots[1]), 0.3f, 0.5f);
		Assert.InRange(energy - d.player1Energy, 15, 40);
		Assert.Equal(0, d.player1Score);
	}

	[Fact]
	public void APlayersHitDestroysAnEnemyTankAndItsBullets()
	{
		Level();
		GameObject enemy = Place(Scenes.EnemyTank(), new Vector3(0, 0, 4));
		GameObject bullet = null;
		// The loop waits at most 120 frames (2 seconds) for the first enemy bullet and stops as
		// soon as one exists.
		for (int i = 0; i < 120 && bullet == null; i++) { StandIn.Frame(); bullet = GameObject.Find("enemyBullet(Clone)"); }
		Assert.NotNull(bullet);
		enemy.GetComponent<HandleEnemyTank>().HandleBulletHit(1);
		// Destroy only queues the object, so one frame is needed for the end-of-frame pass to mark
		// the tank and its bullet destroyed.
		StandIn.Frame();
		Assert.False(enemy);
		Assert.False(bullet);
	}

	[Fact]
	public void AnEnemyTankOutOfSightOrRangeHoldsStill()
	{
		Level();
		GameObject enemy = Place(Scenes.EnemyTank(), new Vector3(0, 0, 8));
		var wall = new GameObject("wall");
		wall.AddComponent<SphereCollider>();
		GameObject blocked = Place(Scenes.EnemyTank(), new Vector3(-4, 0, 0));
		wall.transform.position = new Vector3(-2, 0.5f, 0);
		StandIn.Run(3);
		// Exact equality means the tank at z 8 never moved at all.
		Assert.Equal(new Vector3(0, 0, 8), enemy.transform.position);
		// The wall at (-2,0.5,0) sits halfway between this tank and the origin.
		Assert.Equal(new Vector3(-4, 0, 0), blocked.transform.position);
		Assert.Null(GameObject.Find("enemyBullet(Clone)"));
	}

	static HandleStaticEnemyTank StaticTank(Vector3 position)
	{
		GameObject tank = Enemy("staticEnemyTank", position);
		var s = tank.AddComponent<HandleStaticEnemyTank>();
		s.bulletGobj = Scenes.Bullet("staticBullet", "bullet");
		s.tankTurret = Child(tank, "turret", new Vector3(0, 0.3f, 0));
		// The two tips sit 0.4 apart along x, 0.8 behind the turret, and face the turret's
		// backward side.
		s.turretGunTip1 = Child(s.tankTurret, "tip1", new Vector3(-0.2f, 0, -0.8f), 180);
		s.turretGunTip2 = Child(s.tankTurret, "tip2", new Vector3(0.2f, 0, -0.8f), 180);
		return s;
	}

	[Fact]
	public void AStaticEnemyTankTurnsItsTurretAndFires()
	{
		HandleGameDescriptor d = Level();
		HandleStaticEnemyTank s = StaticTank(new Vector3(-4, 0, 0));
		GameObject tank = s.gameObject;
		float energy = d.player1Energy;
		List<Vector3> shots = Spawns("staticBullet(Clone)", 3.5f);
		// The tank is at (-4,0,0), so the direction to the origin is +x, which is Vector3.right.
		Assert.InRange(Vector3.Angle(-s.tankTurret.transform.forward, Vector3.right), 0, 2);
		Assert.Equal(new Vector3(-4, 0, 0), tank.transform.position);
		Assert.Equal(2, shots.Count);
		Assert.InRange(energy - d.player1Energy, 15, 40);
	}

	static T Turret<T>(string tag, Vector3 position, out GameObject turret) where T : Component
	{
		GameObject go = Enemy(tag, position);
		var script = go.AddComponent<T>();
		turret = Child(go, "turret", Vector3.zero);
		// The field is set by reflection because T is generic; both turret scripts declare a
		// public field named turret.
		typeof(T).GetField("turret").SetValue(script, turret);
		return script;
	}

	static HandleRotatingTurretShootingAim AimingTurret(Vector3 position)
	{
		var aim = Turret<HandleRotatingTurretShootingAim>("enemyTurretRotate", position, out GameObject turret);
		aim.turretGunTip = Child(turret, "tip", new Vector3(0, 0, -0.8f), 180);
		aim.bulletGobj = Scenes.Bullet("turretBullet", "bullet");
		return aim;
	}

	static HandleRotatingTurretMissileAim MissileTurret(Vector3 position)
	{
		var missile = Turret<HandleRotatingTurretMissileAim>("enemyMissileTurretRotate", position, out GameObject turret);
		missile.turretGunTip1 = Child(turret, "tip1", new Vector3(-0.2f, 0, -0.8f), 180);
		missile.turretGunTip2 = Child(turret, "tip2", new Vector3(0.2f, 0, -0.8f), 180);
		missile.bulletGobj = Rocket();
		return missile;
	}

	[Fact]
	public void AnAimingTurretSweepsThenLocksOnAndFires()
	{
		HandleGameDescriptor d = Level();
		var aim = AimingTurret(new Vector3(20, 0, 0));
		GameObject turret = aim.turret;
		StandIn.Run(1);
		// While nothing is in range at (20,0,0), the turret sweeps, and after one second its yaw
		// must be between 85 and 92.
		Assert.InRange(turret.transform.eulerAngles.y, 85, 92);
		float energy = d.player1Energy;
		aim.transform.position = new Vector3(3, 0, 3);
		List<Vector3> shots = Spawns("turretBullet(Clone)", 4);
		// Moved to (3,0,3), the turret's direction to the origin is (-3,0,-3), the same direction
		// as (-1,0,-1).
		Assert.InRange(Vector3.Angle(-turret.transform.forward, new Vector3(-1, 0, -1)), 0, 2);
		Assert.Equal(2, shots.Count);
		Assert.InRange(energy - d.player1Energy, 15, 40);
		aim.HandleBulletHit(2);
		StandIn.Frame();
		Assert.False(aim.gameObject);
	}

	[Fact]
	public void AMissileTurretFiresRocketsFromAlternatingTipsThatHitTheTank()
	{
		HandleGameDescriptor d = Level();
		MissileTurret(new Vector3(-3, 0, 3));
		float energy = d.player1Energy;
		List<Vector3> shots = Spawns("rocket(Clone)", 3.5f);
		Assert.Equal(2, shots.Count);
		// The tips are 0.4 apart along x, so two rockets 0.3 to 0.5 apart came from different
		// tips.
		Assert.InRange(Vector3.Distance(shots[0], shots[1]), 0.3f, 0.5f);
		Assert.InRange(energy - d.player1Energy, 15, 40);
		// An explosion clone named playerExplosion shows that a rocket reached the tank.
		Assert.NotNull(GameObject.Find("playerExplosion(Clone)"));
	}

	[Theory]
	[InlineData("enemyTank")]
	[InlineData("staticEnemyTank")]
	[InlineData("enemyTurretRotate")]
	[InlineData("enemyMissileTurretRotate")]
	public void AnEnemyPassesOverANearerTankBehindAWallForOneInSight(string kind)
	{
		Level();
		Tap("1");
		GameObject red = GameObject.Find("pfRedTank");
		// With the gun at (0,0,-3.5), the red tank is 4.5 away in the open, while the origin is
		// 3.5 away with the wall halfway along that line.
		red.transform.position = new Vector3(4.5f, 0, -3.5f);
		var wall = new GameObject("wall");
		wall.AddComponent<SphereCollider>();
		wall.transform.position = new Vector3(0, 0.5f, -1.75f);
		var at = new Vector3(0, 0, -3.5f);
		GameObject gun = kind == "enemyTank" ? Place(Scenes.EnemyTank(), at)
			: kind == "staticEnemyTank" ? StaticTank(at).tankTurret
			: kind == "enemyTurretRotate" ? AimingTurret(at).turret : MissileTurret(at).turret;
		StandIn.Run(3);
		// The 5 degree tolerance is looser than the 2 degrees used elsewhere.
		Assert.InRange(Vector3.Angle(-gun.transform.forward, red.transform.position - gun.transform.position), 0, 5);
	}

	[Theory]
	[InlineData("wall", true)]
	[InlineData("bullet", false)]
	[InlineData("rocket", false)]
	public void ARocketThatMeetsAWallExplodesButProjectilesPass(string tag, bool barrier)
	{
		Level();
		var wall = new GameObject(tag) { tag = tag };
		wall.AddComponent<SphereCollider>();
		var rocket = ((GameObject)Object.Instantiate(Rocket(), new Vector3(5, 0, 5), Quaternion.identity)).GetComponent<HandleRocketCollision>();
		StandIn.Frame();
		rocket.HandleCollisionContact(wall.collider);
		// Only a wall tag should give a barrier explosion and its sound; bullets and rockets are
		// passed through.
		Assert.Equal(barrier, GameObject.Find("barrierExplosion(Clone)") != null);
		Assert.Equal(barrier, StandIn.Sounds.Contains("barrierHitSoundEffect@1"));
	}

	[Fact]
	public void ASweepingTurretTurnsUntilATargetIsNearThenFiresEveryThreeSeconds()
	{
		Level();
		GameObject go = Enemy("turret", new Vector3(20, 0, 0));
		var sweep = go.AddComponent<HandleRotatingTurretShooting>();
		sweep.turret = Child(go, "turret", Vector3.zero);
		sweep.turretGunTip = Child(sweep.turret, "tip", new Vector3(0, 0, 0.5f));
		sweep.targetObj1 = GameObject.Find("pfBlueTank");
		sweep.targetObj2 = new GameObject("far");
		sweep.targetObj2.transform.position = new Vector3(100, 0, 0);
		sweep.bulletGobj = Scenes.Bullet("sweepBullet", "bullet");
		StandIn.Run(0.5f);
		// The sweep turns the turret about z, and after 0.5 seconds the angle must be 40 to 50
		// degrees, with no shot yet.
		Assert.InRange(sweep.turret.transform.eulerAngles.z, 40, 50);
		Assert.Null(GameObject.Find("sweepBullet(Clone)"));
		go.transform.position = new Vector3(4, 0, 0);
		// 3.2 seconds is 192 frames; with shots three seconds apart, exactly two fit.
		List<Vector3> shots = Spawns("sweepBullet(Clone)", 3.2f);
		Assert.Equal(2, shots.Count);
		GameObject bullet = GameObject.Find("sweepBullet(Clone)");
		Vector3 start = bullet.transform.position;
		StandIn.Run(1);
		// About 3.5 units in one second.
		Assert.InRange(Vector3.Distance(start, bullet.transform.position), 3.4f, 3.6f);
		StandIn.Run(0.8f);
		// 0.8 seconds later the bullet must be gone.
		Assert.False(bullet);
	}

	[Fact]
	public void AWallTowerFiresAtOnceThenEveryOneAndThreeQuarterSecondsWhileATankIsNear()
	{
		HandleGameDescriptor d = Level();
		GameObject tower = Enemy("tower", new Vector3(4, 0, 0));
		var wt = tower.AddComponent<HandleWallTowerShooting>();
		// A yaw of -90 turns the muzzle's forward to -x, toward the origin from the tower at
		// (4,0,0).
		wt.spawnShotGobj = Child(tower, "muzzle", new Vector3(-0.8f, 0, 0), -90);
		wt.bulletGobj = Scenes.Bullet("towerBullet", "bullet");
		float energy = d.player1Energy;
		// 1.8 seconds is 108 frames: a shot at once and one 1.75 seconds later make two.
		List<Vector3> shots = Spawns("towerBullet(Clone)", 1.8f);
		Assert.Equal(2, shots.Count);
		Assert.Equal(2, StandIn.Sounds.Count(s => s == "enemyFiringSoundEffect@1"));
		Assert.InRange(energy - d.player1Energy, 15, 40);
		tower.transform.position = new Vector3(20, 0, 0);
		// At (20,0,0) no tank is near, so two seconds pass without a shot.
		Assert.Empty(Spawns("towerBullet(Clone)", 2));
	}

	[Fact]
	public void TheBossFightsUntilItsFourthEyeIsHit()
	{
		HandleGameDescriptor d = Level();
		var boss = new GameObject("boss");
		boss.transform.position = new Vector3(0, 0, 6);
		var spiral = boss.AddComponent<HandleBossSpiral>();
		spiral.explosion = Scenes.Explosion("eyeExplosion");
		spiral.finalExplosion = Scenes.Explosion("finalExplosion");
		var eyes = new List<GameObject>();
		for (int i = 0; i < 4; i++)
		{
			// The eyes sit at local x -3, -1, 1 and 3; each has a hidden dead-state child that its
			// hit should reveal.
			GameObject eye = Child(boss, "eye" + i, new Vector3(i * 2 - 3, 0, 3));
			eye.tag = "bossSpiralEye";
			eye.AddComponent<Renderer>();
			eye.AddComponent<SphereCollider>().radius = 0.3f;
			eye.AddComponent<HandleBossSpiralEyes>();
			GameObject dead = Child(eye, "dead" + i, Vector3.zero);
			dead.AddComponent<Renderer>().enabled = false;
			dead.AddComponent<HandleBossSpiralEyes>().showsDeadState = true;
			eyes.Add(eye);
		}
		GameObject launcher = Child(boss, "launcher", Vector3.zero, 180);
		launcher.AddComponent<HandleBossSpiralLauncherTip>().bulletGobj = Rocket();
		Child(boss, "turretTip", Vector3.zero).AddComponent<HandleBossSpiralTurretTip>().bulletGobj = Scenes.Bullet("bossBullet", "bullet");
		List<Vector3> bullets = Spawns("bossBullet(Clone)", 3.1f);
		Assert.Equal(2, bullets.Count);
		Assert.InRange(boss.transform.eulerAngles.y, 90, 95);
		// Rockets must appear within 12 seconds (720 frames).
		Assert.NotEmpty(Spawns("rocket(Clone)", 12));

		GameObject shot = (GameObject)Object.Instantiate(Scenes.Bullet("bullet", "bullet"), Vector3.zero, Quaternion.identity);
		// The bullet is credited to player 1, and a frame runs its Start before it hits.
		shot.GetComponent<HandleBulletCollision>().SetShooterID(1);
		StandIn.Frame();
		int score = d.player1Score;
		shot.GetComponent<HandleBulletCollision>().HandleCollisionContact(eyes[0].collider);
		// One eye hit is worth 500 points to the shooter.
		Assert.Equal(score + 500, d.player1Score);
		Assert.False(eyes[0].renderer.enabled);
		Assert.True(GameObject.Find("dead0").renderer.enabled);
		float yaw = boss.transform.eulerAngles.y;
		StandIn.Run(1);
		// After the first eye falls, the boss must turn 22 to 23 degrees in one second.
		Assert.InRange(boss.transform.eulerAngles.y - yaw, 22, 23);
		for (int i = 1; i < 4; i++) eyes[i].GetComponent<HandleBossSpiralEyes>().HandleBulletHit(2);
		// The fourth hit creates the final explosion at once, without waiting for a frame.
		Assert.NotNull(GameObject.Find("finalExplosion(Clone)"));
		// Both Spawns calls run in turn, 3 and then 13 seconds, and neither may find a new shot.
		Assert.Empty(Spawns("bossBullet(Clone)", 3).Concat(Spawns("rocket(Clone)", 13)));
	}

	[Fact]
	public void TheBossLauncherFiresAtAPlayerTwoWhoJoinsMidFight()
	{
		HandleGameDescriptor d = Level();
		var boss = new GameObject("boss");
		boss.transform.position = new Vector3(0, 0, 6);
		boss.AddComponent<HandleBossSpiral>();
		Child(boss, "launcher", Vector3.zero, 180).AddComponent<HandleBossSpiralLauncherTip>().bulletGobj = Rocket();
		// One frame runs the boss scripts' Start before the blue tank is moved 20 units away.
		StandIn.Frame();
		GameObject.Find("pfBlueTank").transform.position = new Vector3(20, 0, 0);
		Tap("1");
		GameObject.Find("pfRedTank").transform.position = new Vector3(0, 0, 8.5f);
		// Over 7.5 seconds (450 frames) exactly one rocket is launched, aimed at the red tank
		// placed 2.5 behind the boss.
		Assert.Single(Spawns("rocket(Clone)", 7.5f));
		// Red's energy must fall by 15 to 40 from 100.
		Assert.InRange(100 - d.player2Energy, 15, 40);
	}
}
