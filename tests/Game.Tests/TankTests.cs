/*
 * Plays a level and drives the blue tank with held keys. The tests check movement, turret turning,
 * how bullets aim and who scores a hit, energy loss and shields, the low-energy symbol, smart
 * bombs, cannon bombs and burst pieces. Target and Scenes.EnemyTank build the objects to hit, and
 * HandleCollisionContact and HandleBulletHit are called directly to trigger hits.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TankTests : GameTest
{
	/// <summary>
	/// The tank is looked up on every access, so a reloaded level is picked up.
	/// </summary>
	static GameObject Blue { get { return GameObject.Find("pfBlueTank"); } }

	/// <summary>
	/// Position and velocity are reset so every run starts alike. The return value is the distance
	/// covered in one second of DownArrow.
	/// </summary>
	static float Drive(HandleGameDescriptor d, float energy)
	{
		Blue.transform.position = Vector3.zero;
		Blue.rigidbody.velocity = Vector3.zero;
		d.player1Energy = energy;
		Hold("DownArrow", 1);
		return Blue.transform.position.magnitude;
	}

	[Fact]
	public void TheTankDrivesAlongItsAxisTurnsAndTurnsItsTurret()
	{
		HandleGameDescriptor d = LevelTests.PlayLevel();
		float full = Drive(d, 100);
		Assert.True(Blue.transform.position.z < -0.1f);
		Assert.InRange(Blue.transform.position.x, -0.01f, 0.01f);
		float low = Drive(d, 20);
		// At energy 20 the tank covers about 75% of its full-energy distance.
		Assert.InRange(low / full, 0.74f, 0.76f);
		Hold("RightArrow", 0.5f);
		Assert.InRange(Blue.transform.eulerAngles.y, 1, 90);
		Transform turret = Blue.GetComponent<ControlPlayerTankPhysics>().tankTurret.transform;
		Hold("End", 0.5f);
		// End turns the turret to between 92 and 95 degrees in local yaw.
		Assert.InRange(turret.localRotation.eulerAngles.y, 92, 95);
		// After Return, DownArrow no longer moves the tank.
		Tap("Return");
		StandIn.Frame();
		Blue.rigidbody.velocity = Vector3.zero;
		Vector3 before = Blue.transform.position;
		Hold("DownArrow", 0.5f);
		Assert.Equal(before, Blue.transform.position);
	}

	[Fact]
	public void ABulletAutoAimsAtAnEnemyInTheConeAndScoresItsKill()
	{
		HandleGameDescriptor d = LevelTests.PlayLevel();
		// The enemy at x = 1.5 is inside the aiming cone. Two quick taps fire a single shot, one
		// shot sound, and the kill scores 200 and shows score200.
		GameObject enemy = Place(Scenes.EnemyTank(), new Vector3(1.5f, 0, 6));
		StandIn.Run(1.1f);
		Tap("Space");
		Tap("Space");
		StandIn.Run(0.7f);
		Assert.False(enemy);
		Assert.Equal(200, d.player1Score);
		Assert.NotNull(GameObject.Find("score200(Clone)"));
		Assert.Equal(1, StandIn.Sounds.Count(s => s.StartsWith("shotSoundEffect")));
	}

	[Fact]
	public void WithoutATargetInTheConeTheBulletFliesStraightAndExpires()
	{
		HandleGameDescriptor d = LevelTests.PlayLevel();
		// At x = 2.5 the enemy is outside the cone, so the bullet stays on x = 0, expires within
		// 0.8 s, and the enemy survives.
		GameObject enemy = Place(Scenes.EnemyTank(), new Vector3(2.5f, 0, 6));
		StandIn.Run(1.1f);
		Tap("RightShift");
		GameObject bullet = GameObject.Find("bullet(Clone)");
		StandIn.Run(0.5f);
		Assert.InRange(bullet.transform.position.x, -0.01f, 0.01f);
		StandIn.Run(0.3f);
		Assert.False(bullet);
		Assert.True(enemy);
		Assert.Equal(0, d.player1Score);
	}

	static GameObject Target(string tag)
	{
		// Builds a target with the given tag, a collider, audio, and the handler component that
		// tag's hit path uses.
		var go = new GameObject(tag) { tag = tag };
		go.transform.position = new Vector3(5, 0, 5);
		go.AddComponent<SphereCollider>();
		go.AddComponent<AudioSource>();
		if (tag == "enemyTurretRotate") go.AddComponent<HandleRotatingTurretShootingAim>().turret = go;
		if (tag == "enemyMissileTurretRotate") go.AddComponent<HandleRotatingTurretMissileAim>().turret = go;
		if (tag == "enemyTank") go.AddComponent<HandleEnemyTank>();
		if (tag == "staticEnemyTank") go.AddComponent<HandleStaticEnemyTank>().tankTurret = go;
		if (tag == "bossSpiralEye") { go.AddComponent<Renderer>(); go.AddComponent<HandleBossSpiralEyes>(); }
		return go;
	}

	[Theory]
	[InlineData("enemyTurretRotate", 1, 50, 0)]
	[InlineData("enemyMissileTurretRotate", 2, 0, 50)]
	[InlineData("staticEnemyTank", 1, 100, 0)]
	[InlineData("enemyTank", 2, 0, 200)]
	[InlineData("bossSpiralEye", 1, 500, 0)]
	public void ABulletScoresItsTargetForItsShooter(string tag, int shooter, int score1, int score2)
	{
		// The hit goes to the score of the shooter id set on the bullet. For example, an enemyTank
		// hit by shooter 2 adds 200 to player two.
		HandleGameDescriptor d = LevelTests.PlayLevel(player2: true);
		GameObject target = Target(tag);
		GameObject bullet = Place(Scenes.Bullet("bullet", "bullet"), new Vector3(0, 0, 9));
		bullet.GetComponent<HandleBulletCollision>().SetShooterID(shooter);
		StandIn.Frame();
		bullet.GetComponent<HandleBulletCollision>().HandleCollisionContact(target.collider);
		StandIn.Frame();
		Assert.Equal(score1, d.player1Score);
		Assert.Equal(score2, d.player2Score);
		Assert.NotNull(GameObject.Find("playerExplosion(Clone)"));
		Assert.Null(GameObject.Find("barrierExplosion(Clone)"));
	}

	[Theory]
	[InlineData("enemyTank", true)]
	[InlineData("wall", true)]
	[InlineData("bullet", false)]
	[InlineData("rocket", false)]
	public void EnemyShotsOnTanksAndHitsOnAnythingElseAreBarrierHitsButProjectilesPass(string tag, bool barrier)
	{
		HandleGameDescriptor d = LevelTests.PlayLevel();
		GameObject target = Target(tag);
		GameObject bullet = Place(Scenes.Bullet("bullet", "bullet"), new Vector3(0, 0, 9));
		// Shooter id 3 here gives barrier explosions on tanks and walls, while bullets and rockets
		// pass with no explosion.
		bullet.GetComponent<HandleBulletCollision>().SetShooterID(3);
		StandIn.Frame();
		bullet.GetComponent<HandleBulletCollision>().HandleCollisionContact(target.collider);
		StandIn.Frame();
		Assert.Equal(barrier, GameObject.Find("barrierExplosion(Clone)") != null);
		Assert.Equal(barrier, StandIn.Sounds.Contains("barrierHitSoundEffect@1"));
		Assert.True(target);
		Assert.Equal(0, d.player1Score);
	}

	[Fact]
	public void HitsCostEnergyShieldsAbsorbThemAndSpawnProtectionIgnoresThem()
	{
		HandleGameDescriptor d = LevelTests.PlayLevel();
		var tank = Blue.GetComponent<ControlPlayerTankPhysics>();
		StandIn.Frame();
		// Just after spawning, a hit costs nothing. After 5.1 s a bullet costs about 15.66 energy
		// and shows body_hit for under 0.3 s. With one shield a mine costs about 5.22 and uses up
		// the shield; without one it costs about 26.1, so the shield cuts the cost to a fifth.
		tank.HandleBulletHit();
		Assert.Equal(100f, d.player1Energy);
		StandIn.Run(5.1f);
		float energy = d.player1Energy;
		tank.HandleBulletHit();
		Assert.InRange(energy - d.player1Energy, 15.65f, 15.67f);
		StandIn.Frame();
		Assert.True(GameObject.Find("body_hit").renderer.enabled);
		Assert.False(GameObject.Find("body").renderer.enabled);
		StandIn.Run(0.3f);
		Assert.False(GameObject.Find("body_hit").renderer.enabled);
		Assert.True(GameObject.Find("body").renderer.enabled);
		d.player1Shields = 1;
		energy = d.player1Energy;
		tank.HandleMineHit();
		Assert.InRange(energy - d.player1Energy, 5.21f, 5.23f);
		Assert.Equal(0, d.player1Shields);
		Assert.NotNull(GameObject.Find("burst(Clone)"));
		energy = d.player1Energy;
		tank.HandleMineHit();
		Assert.InRange(energy - d.player1Energy, 26.09f, 26.11f);
	}

	[Fact]
	public void SpawnProtectionBlinksTheTank()
	{
		LevelTests.PlayLevel();
		var body = GameObject.Find("body").renderer;
		bool seenOn = false, seenOff = false;
		// Across 30 frames the body must be seen both shown and hidden.
		for (int i = 0; i < 30; i++) { StandIn.Frame(); seenOn |= body.enabled; seenOff |= !body.enabled; }
		Assert.True(seenOn && seenOff);
	}

	[Theory]
	[InlineData(20.5f, false)]
	[InlineData(20f, true)]
	[InlineData(19f, false)]
	[InlineData(17f, true)]
	public void TheLowEnergySymbolFlickersFromTwenty(float energy, bool shown)
	{
		// The symbol flickers at 20 and below, so one frame shows it at 20 and 17 but not at 19;
		// above 20 it stays off.
		HandleGameDescriptor d = LevelTests.PlayLevel();
		d.player1Energy = energy;
		StandIn.Frame();
		Assert.Equal(shown, GameObject.Find("lowEnergySymbol").renderer.enabled);
	}

	[Fact]
	public void ASmartBombDropsOntoEachEnemyInRangeAndScores()
	{
		HandleGameDescriptor d = LevelTests.PlayLevel();
		// The near enemy is about 5.7 units away and the far one 9. The bomb drops only on the
		// near one, and the wall beside it makes no barrier sound. A second tap while the bomb is
		// live uses no smart bomb.
		GameObject near = Place(Scenes.EnemyTank(), new Vector3(4, 0, -4));
		GameObject far = Place(Scenes.EnemyTank(), new Vector3(9, 0, 0));
		var wall = new GameObject("wall");
		wall.AddComponent<SphereCollider>();
		wall.transform.position = near.transform.position;
		d.player1Smarts = 2;
		Tap("RightControl");
		Assert.Equal(1, d.player1Smarts);
		Assert.Single(StandIn.Objects, go => go.name == "smartBomb(Clone)");
		Tap("RightControl");
		Assert.Equal(1, d.player1Smarts);
		StandIn.Run(0.5f);
		Assert.False(near);
		Assert.True(far);
		Assert.Equal(200, d.player1Score);
		Assert.DoesNotContain("barrierHitSoundEffect@1", StandIn.Sounds);
		GameObject shotDown = Place(Scenes.EnemyTank(), new Vector3(-4, 0, 4));
		Tap("RightControl");
		Assert.Equal(0, d.player1Smarts);
		// A target shot down before its bomb lands leaves no bomb behind. With no enemy in range a
		// smart bomb is still used.
		shotDown.GetComponent<HandleEnemyTank>().HandleBulletHit(1);
		StandIn.Run(0.5f);
		Assert.DoesNotContain(StandIn.Objects, go => go.name == "smartBomb(Clone)");
		d.player1Smarts = 1;
		Tap("RightControl");
		Assert.Equal(0, d.player1Smarts);
	}

	[Fact]
	public void WithNoEnemyInRangeFourSmartBombsDropAroundTheTank()
	{
		HandleGameDescriptor d = LevelTests.PlayLevel();
		d.player1Smarts = 1;
		Tap("RightControl");
		var spots = StandIn.Objects.Where(go => go.name == "smartBomb(Clone)").Select(go => new Vector3(go.transform.position.x, 0, go.transform.position.z)).ToList();
		Assert.Equal(4, spots.Count);
		// With no enemy in range, the four bombs land 3 units ahead, right, behind and left of the
		// tank.
		foreach (Vector3 spot in new[] { new Vector3(0, 0, 3), new Vector3(3, 0, 0), new Vector3(0, 0, -3), new Vector3(-3, 0, 0) })
			Assert.Contains(spot, spots);
		StandIn.Run(0.5f);
		Assert.DoesNotContain(StandIn.Objects, go => go.name == "smartBomb(Clone)");
	}

	[Fact]
	public void ACannonBombFliesSlowsAndExplodesOrScoresOnContact()
	{
		HandleGameDescriptor d = LevelTests.PlayLevel();
		// A second tap while a cannon bomb is flying is ignored. Moved to x = 10, the tank's bomb
		// is still flying at 1.5 s, between z = 20 and 27, and is gone by 1.7 s without scoring.
		// An enemy at z = 9 is killed for 200.
		d.player1Cannons = 3;
		Tap("RightAlt");
		GameObject bomb = GameObject.Find("cannonBomb(Clone)");
		Assert.Equal(2, d.player1Cannons);
		Tap("RightAlt");
		Assert.Equal(2, d.player1Cannons);
		// The level's key, 6 units ahead, is a barrier to the bomb: it explodes there once and ends.
		StandIn.Run(0.5f);
		Assert.False(bomb);
		Assert.Single(StandIn.Sounds, s => s == "barrierHitSoundEffect@1");
		Blue.transform.position = new Vector3(10, 0, 0);
		Tap("RightAlt");
		bomb = GameObject.Find("cannonBomb(Clone)");
		StandIn.Run(1.5f);
		Assert.True(bomb);
		Assert.InRange(bomb.transform.position.z, 20, 27);
		StandIn.Run(0.2f);
		Assert.False(bomb);
		Assert.Equal(0, d.player1Score);
		GameObject enemy = Place(Scenes.EnemyTank(), new Vector3(10, 0, 9));
		Tap("RightAlt");
		StandIn.Run(1);
		Assert.False(enemy);
		Assert.Equal(200, d.player1Score);
	}

	[Fact]
	public void BurstPiecesDriftSinkAndDieOnTimeoutOrATrigger()
	{
		HandleGameDescriptor d = LevelTests.PlayLevel();
		// A piece launched from the tank sinks below y = 1 within 0.1 s and is gone by 2.1 s,
		// while an object still plays its burst sound.
		d.LaunchBurst(d.smartBombBurstSpawn, Find<ControlPlayerTankPhysics>("pfBlueTank").GetBurstLaunchPosition());
		GameObject piece = GameObject.Find("burst(Clone)");
		StandIn.Run(0.1f);
		Assert.True(piece && piece.transform.position.y < 1);
		StandIn.Run(2);
		Assert.False(piece);
		Assert.Contains("burst_sound@1", StandIn.Sounds);
		Assert.Contains(StandIn.Objects, go => go.audio != null && go.audio.isPlaying && go.audio.clip.name == "burst_sound");

		var emitter = new GameObject("emitter").AddComponent<BurstEmitterHandler>();
		emitter.gobj = d.smartBombBurstSpawn;
		emitter.transform.position = new Vector3(5, 1, 5);
		// An emitter launches the piece at its own transform. A collider placed on that spot ends
		// the piece at once.
		emitter.Launch(emitter.transform);
		piece = GameObject.Find("burst(Clone)");
		Assert.Equal(new Vector3(5, 1, 5), piece.transform.position);
		var wall = new GameObject("wall");
		wall.AddComponent<SphereCollider>();
		wall.transform.position = piece.transform.position;
		StandIn.Run(0.1f);
		Assert.False(piece);
	}
}
