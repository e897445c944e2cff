/*
 * Drives single prop components without a full scene. Prop builds a named GameObject with a
 * Renderer at a position and attaches the component under test. StandIn.Frame and StandIn.Run then
 * advance simulated time, and the tests check transforms, material offsets, clones, or the lines
 * recorded in StandIn.Logged. Tests that need level state, such as the pause flag or the tank,
 * call LevelTests.PlayLevel first.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PropTests : GameTest
{
	/// <summary>
	/// Each call makes a fresh object, so props never share a transform. The Renderer is added
	/// before T, so it already exists when T is attached; the explosion test relies on
	/// renderer.material.
	/// </summary>
	static T Prop<T>(string name, Vector3 position) where T : Component
	{
		var go = new GameObject(name);
		go.transform.position = position;
		go.AddComponent<Renderer>();
		return go.AddComponent<T>();
	}

	[Fact]
	public void SpinningPropsTurnByTheirRatesAndStopWhilePaused()
	{
		// The descriptor is kept so the pause flag can be set halfway through.
		HandleGameDescriptor d = LevelTests.PlayLevel();
		var spin = Prop<RotateGameObject>("spin", new Vector3(10, 0, 10));
		var random1 = Prop<RotateGameObjectRandom>("random1", new Vector3(10, 0, 10));
		var random2 = Prop<RotateGameObjectRandom>("random2", new Vector3(10, 0, 10));
		// A y angle of 59 to 61 after 0.5 s means the plain spinner turns about 120 degrees per
		// second: 0.5 × 120 = 60.
		StandIn.Run(0.5f);
		Assert.InRange(spin.transform.eulerAngles.y, 59, 61);
		Assert.NotEqual(Quaternion.identity, random1.transform.rotation);
		// The two random spinners start from the same pose, so differing rotations show that each
		// one picks its own rate.
		Assert.NotEqual(random1.transform.rotation, random2.transform.rotation);
		// After pausing, the spinner still reads 59 to 61 and the random one keeps its held
		// rotation, so both stop while paused.
		d.isGamePaused = true;
		Quaternion held = random1.transform.rotation;
		StandIn.Run(0.5f);
		Assert.InRange(spin.transform.eulerAngles.y, 59, 61);
		Assert.Equal(held, random1.transform.rotation);
	}

	[Fact]
	public void ADistanceBasedPropSpinsFasterNearATank()
	{
		LevelTests.PlayLevel();
		// Both props lie on the x axis, one 10 units out and one 1 unit out. After 0.1 s the far
		// one has turned about 12 degrees and the near one about eight times as much, so the rate
		// rises as the distance to the tank shrinks.
		var far = Prop<RotateGameObjectPlayerDistanceBased>("far", new Vector3(10, 0, 0));
		var near = Prop<RotateGameObjectPlayerDistanceBased>("near", new Vector3(1, 0, 0));
		StandIn.Run(0.1f);
		Assert.InRange(far.transform.eulerAngles.y, 11, 13);
		Assert.InRange(near.transform.eulerAngles.y, 8 * 11, 8 * 13);
	}

	[Fact]
	public void TheExplosionSheetWalksItsTilesAndThenRemovesTheComponent()
	{
		// The texture offset walks a grid in steps of 0.2. It starts at (0, 0.8), moves right
		// along x, and drops y on later rows, reaching (0.4, 0.6) after fifteen frames in total.
		var uv = Prop<HandleExplosionUVs>("explosion", Vector3.zero);
		StandIn.Frame();
		Assert.Equal(new Vector2(0, 0.8f), uv.renderer.material.mainTextureOffset);
		StandIn.Frame();
		StandIn.Frame();
		Assert.Equal(new Vector2(0.2f, 0.8f), uv.renderer.material.mainTextureOffset);
		// Running 12 × FrameTime advances exactly twelve frames, giving fifteen counting the three
		// above.
		StandIn.Run(12 * StandIn.FrameTime);
		Vector2 seventh = uv.renderer.material.mainTextureOffset;
		Assert.InRange(seventh.x, 0.39f, 0.41f);
		Assert.InRange(seventh.y, 0.59f, 0.61f);
		Assert.NotNull(uv.gameObject.GetComponent<HandleExplosionUVs>());
		StandIn.Run(40 * StandIn.FrameTime);
		// Only the component removes itself; uv.gameObject is still reachable afterwards.
		Assert.Null(uv.gameObject.GetComponent<HandleExplosionUVs>());
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void TimedDestructionRemovesTheObjectAndDetachesItsChildrenWhenSet(bool detach)
	{
		var go = new GameObject("timed");
		// The object stays inactive while timeOut and detachChildren are set, so the component
		// sees both values when it becomes active.
		go.active = false;
		var timed = go.AddComponent<TimedObjectDestructor>();
		timed.timeOut = 1;
		timed.detachChildren = detach;
		var child = new GameObject("child");
		child.transform.parent = go.transform;
		go.active = true;
		// Alive at 0.9 s and gone by 1.1 s, so the one-second timeout is counted from activation.
		StandIn.Run(0.9f);
		Assert.True(go);
		StandIn.Run(0.2f);
		Assert.False(go);
		// The child survives only when detachChildren was set; otherwise it is destroyed with its
		// parent.
		Assert.Equal(detach, (bool)child);
	}

	[Fact]
	public void TheSphereGlidesToItsEndAndTurnsBackOnAHit()
	{
		// The sphere starts midway between end at x = 6 and end2 at x = -6. Its first frame moves
		// it 0.1 toward end.
		var sphere = Prop<Sphere>("sphere", Vector3.zero);
		sphere.gameObject.AddComponent<SphereCollider>();
		sphere.gameObject.AddComponent<Rigidbody>();
		sphere.end = new GameObject("end").transform;
		sphere.end.position = new Vector3(6, 0, 0);
		sphere.end2 = new GameObject("end2").transform;
		sphere.end2.position = new Vector3(-6, 0, 0);
		StandIn.Frame();
		Assert.InRange(sphere.transform.position.x, 0.099f, 0.101f);
		// A collider at x = 1 lies in the sphere's path. Within 0.5 s the contact sets isGoingBack
		// and logs "Game over!", and after that x decreases each frame.
		var hit = new GameObject("hit");
		hit.AddComponent<SphereCollider>();
		hit.transform.position = new Vector3(1, 0, 0);
		StandIn.Run(0.5f);
		Assert.True(sphere.isGoingBack);
		Assert.Contains("Game over!", StandIn.Logged);
		float x = sphere.transform.position.x;
		StandIn.Frame();
		Assert.True(sphere.transform.position.x < x);
	}

	[Fact]
	public void ThePanSpherePansLeftWrapsAndLogsItsContacts()
	{
		// One frame moves the sphere 0.01 left. The test expects it to stay between -4.95 and -4.9
		// after a further 0.2 s, which is the wrap back to its start band.
		var pan = Prop<PanSphere>("pan", new Vector3(-4.9f, 0, 0));
		pan.gameObject.AddComponent<SphereCollider>();
		pan.gameObject.AddComponent<Rigidbody>();
		StandIn.Frame();
		Assert.InRange(pan.transform.position.x, -4.911f, -4.909f);
		StandIn.Run(0.2f);
		Assert.InRange(pan.transform.position.x, -4.95f, -4.9f);
		// The wall is placed on the sphere and then moved away, so a contact begins, lasts and
		// ends. Distinct keeps one of each repeated stay line, and the three names must appear in
		// that order.
		var wall = new GameObject("wall");
		wall.AddComponent<SphereCollider>();
		wall.transform.position = pan.transform.position;
		StandIn.Run(0.1f);
		wall.transform.position = new Vector3(20, 0, 0);
		StandIn.Run(0.1f);
		Assert.Equal(new[] { "OnCollisionEnter", "OnCollisionStay", "OnCollisionExit" }, StandIn.Logged.Distinct());
	}

	[Fact]
	public void ForceControlsPushInLocalOrWorldSpace()
	{
		// All three objects are turned 90 degrees about y, which separates local from world axes.
		// Forward input moves the sphere and pad along -x, their local axis, while the cube moves
		// along world -z. Side input turns the sphere and pad, yaw above 90, but slides the cube
		// along +x.
		var sphere = Prop<UseForceOnSphere>("sphere", Vector3.zero);
		var cube = Prop<UseForceOnCube>("cube", Vector3.zero);
		var pad = Prop<HandleGamePadInputsPhysics>("pad", Vector3.zero);
		foreach (Component c in new Component[] { sphere, cube, pad })
		{
			c.gameObject.AddComponent<Rigidbody>();
			c.transform.rotation = Quaternion.Euler(0, 90, 0);
		}
		// Each component reads its own axis names, so both pairs are set.
		StandIn.SetAxis("mkForceFwdBack", 1);
		StandIn.SetAxis("AxisY", 1);
		StandIn.Run(0.5f);
		Assert.True(sphere.transform.position.x < -0.5f);
		Assert.True(cube.transform.position.z < -0.5f);
		Assert.True(pad.transform.position.x < -0.05f);
		StandIn.SetAxis("mkForceRightLeft", 1);
		StandIn.SetAxis("AxisX", 1);
		StandIn.Run(0.5f);
		Assert.True(sphere.transform.eulerAngles.y > 90.5f);
		Assert.True(pad.transform.eulerAngles.y > 90.05f);
		Assert.True(cube.transform.position.x > 0.5f);
	}

	[Fact]
	public void TheGamepadTestLogsHeldButtonsAndMovesTheSphere()
	{
		// Over two frames the object named Sphere moves 0.1 in x and -0.2 in z. That is 0.1 ×
		// AxisX (0.5) and -0.1 × AxisY (1) per frame. Held Button3 is logged once per frame, and
		// the unpressed Button2 is never logged.
		Prop<HandleGamePadInputs>("pad", Vector3.zero);
		var sphere = new GameObject("Sphere");
		StandIn.Press("Button3");
		StandIn.SetAxis("AxisX", 0.5f);
		StandIn.SetAxis("AxisY", 1);
		StandIn.Frame();
		StandIn.Frame();
		Assert.Equal(2, StandIn.Logged.Count(l => l == "Button3"));
		Assert.DoesNotContain("Button2", StandIn.Logged);
		Assert.InRange(sphere.transform.position.x, 0.099f, 0.101f);
		Assert.InRange(sphere.transform.position.z, -0.201f, -0.199f);
	}

	[Fact]
	public void EachReleaseOfFireSpawnsACopyOneUnitFurtherAlong()
	{
		// Each Tap is a full press and release. The first clone lands near x = 0 and the second
		// near x = 1, at y = 1, with equal x and z scale between 0.5 and 1.
		var spawner = Prop<SpawnExplosionOnFire>("spawner", Vector3.zero);
		spawner.gobj = StandIn.Prefab("crate");
		Tap("Fire1");
		Tap("Fire1");
		var copies = StandIn.Objects.Where(go => go.name == "crate(Clone)").ToArray();
		Assert.Equal(2, copies.Length);
		Assert.InRange(copies[0].transform.position.x, -0.5f, 0.5f);
		Assert.InRange(copies[1].transform.position.x, 0.5f, 1.5f);
		Assert.Equal(1, copies[1].transform.position.y);
		Assert.InRange(copies[1].transform.localScale.x, 0.5f, 1);
		Assert.Equal(copies[1].transform.localScale.x, copies[1].transform.localScale.z);
	}

	[Fact]
	public void ThePrototypeEnemyAndBossMoveAndFireAtThePlayerWhileVisible()
	{
		// The player stands 20 units ahead on z. After 1 s the enemy has moved about 5 units
		// toward it without firing. By 1.6 s there are four shots tagged Enemy, the first aimed at
		// the player within half a degree. Hiding the boss and clearing the enemy's Player then
		// stop all further shots.
		var player = new GameObject("player");
		player.transform.position = new Vector3(0, 0, 20);
		var enemy = Prop<Enemy_js>("enemy", Vector3.zero);
		var boss = Prop<Boss_js>("boss", new Vector3(5, 0, 0));
		enemy.Bullet = boss.Bullet = StandIn.Prefab("shot");
		enemy.Player = boss.Player = player;
		StandIn.Run(1);
		Assert.InRange(enemy.transform.position.z, 4.9f, 5.1f);
		Assert.DoesNotContain(StandIn.Objects, go => go.name == "shot(Clone)");
		StandIn.Run(0.6f);
		var shots = StandIn.Objects.Where(go => go.name == "shot(Clone)").ToArray();
		Assert.Equal(4, shots.Length);
		Assert.All(shots, s => Assert.Equal("Enemy", s.tag));
		Assert.InRange(Vector3.Angle(shots[0].transform.forward, player.transform.position - shots[0].transform.position), 0, 0.5f);
		boss.renderer.enabled = false;
		enemy.Player = null;
		StandIn.Run(1.6f);
		Assert.Equal(4, StandIn.Objects.Count(go => go.name == "shot(Clone)"));
	}

	[Fact]
	public void FollowTransformCopiesPositionAndForward()
	{
		var target = new GameObject("target").transform;
		var follow = Prop<FollowTransform>("follower", Vector3.zero);
		follow.targetTransform = target;
		// With faceForward set, the follower copies the target's forward as well as its position.
		// A 90-degree yaw makes that forward +x.
		follow.faceForward = true;
		target.position = new Vector3(1, 2, 3);
		target.rotation = Quaternion.Euler(0, 90, 0);
		StandIn.Frame();
		Assert.Equal(target.position, follow.transform.position);
		Assert.InRange(Vector3.Angle(follow.transform.forward, Vector3.right), 0, 0.1f);
	}
}
