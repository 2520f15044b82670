/*
 * Checks small scene scripts one at a time: the rotating title screen and its keys, the Cull
 * component, a pooled particle spawner, the player's entry rise, and a waypoint that comes back
 * once no zombie is near. Each test adds the component to an object from Program.Make, sets its
 * public fields, and advances with Steps. It then asserts on transforms, active flags, renderers,
 * pool contents, or Application's loaded level and quit flag.
 */
using System.Linq;
using PathologicalGames;
using UnityEngine;
using Xunit;

public class SceneTests : LevelTest
{
	[Fact]
	public void TitleScreenTurnsAndAnswersReturnAndEscape ()
	{
		// After 50 steps the title is expected at a yaw of 12 degrees, and loadedLevelName stays
		// null until a key loads a level.
		Rotate title = Program.Make("Title", new Vector3()).AddComponent<Rotate>();
		Steps(50);
		Assert.Equal(12f, title.transform.eulerAngles.y, 0.01f);
		Assert.Null(Application.loadedLevelName);

		// Clearing bRotate must hold the yaw at 12 while Return loads Level_1 and does not request
		// quit; Escape requests it on a later step.
		title.bRotate = false;
		Input.SetKey(KeyCode.Return, true);
		Steps(1);
		Assert.Equal(12f, title.transform.eulerAngles.y, 0.01f);
		Assert.Equal("Level_1", Application.loadedLevelName);
		Assert.False(Application.quitRequested);

		Input.SetKey(KeyCode.Escape, true);
		Steps(1);
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void CullHidesTheRendererAtStartOnlyWhenAsked ()
	{
		// Only the Cull with CullAtStart set is expected to hide its renderer, while the other
		// keeps it enabled.
		Cull culled = Program.Make("Culled", new Vector3()).AddComponent<Cull>();
		culled.gameObject.AddComponent<MeshRenderer>();
		culled.CullAtStart = true;
		Cull kept = Program.Make("Kept", new Vector3()).AddComponent<Cull>();
		kept.gameObject.AddComponent<MeshRenderer>();
		Steps(1);
		Assert.False(culled.renderer.enabled);
		Assert.True(kept.renderer.enabled);
	}

	[Fact]
	public void SpawnerSpawnsFromItsPoolAtOnceThenEveryInterval ()
	{
		// The spawner's position and 90 degree yaw are what the first spark must copy.
		ReallySimpleParticleSpawner spawner = Program.Make("Spawner", new Vector3(1, 2, 3)).AddComponent<ReallySimpleParticleSpawner>();
		spawner.transform.rotation = Quaternion.Euler(new Vector3(0, 90, 0));
		spawner.poolName = "Particles";
		spawner.prefab = Program.Make("Spark", new Vector3()).AddComponent<ParticleSystem>();
		Steps(1);
		// After the first step, the pool named by poolName should exist and hold a single Spark at
		// the spawner's pose.
		Transform pool = PoolManager.Pools["Particles"].transform;
		Transform spark = pool.Cast<Transform>().Single();
		Assert.Equal("Spark", spark.name);
		Assert.Equal(new Vector3(1, 2, 3), spark.position);
		Assert.Equal(90f, spark.eulerAngles.y, 0.01f);

		// One child remains after 45 more steps and a second appears within 10 after that, so the
		// spawn interval falls between those step counts.
		Steps(45);
		Assert.Single(pool.Cast<Transform>());
		Steps(10);
		Assert.Equal(2, pool.Cast<Transform>().Count());
	}

	[Fact]
	public void EntryRaisesThePlayerOverItsTimeThenSwitchesItselfOff ()
	{
		// The player starts 2 units below, so with AppearTime 2 it is expected halfway at y = -1
		// after 50 steps, and at 0 with the entry object switched off after 102 steps.
		Player_Entry entry = Program.Make("Player_Enter", new Vector3()).AddComponent<Player_Entry>();
		entry.Player_pos = Program.Make("Player", new Vector3(0, -2, 0)).transform;
		entry.AppearTime = 2;
		Steps(50);
		Assert.Equal(-1f, entry.Player_pos.position.y, 0.05f);
		Assert.True(entry.gameObject.activeSelf);
		Steps(52);
		Assert.Equal(0f, entry.Player_pos.position.y, 0.05f);
		Assert.False(entry.gameObject.activeSelf);
	}

	[Fact]
	public void WaypointComesBackOnlyOnceNoZombieIsNear ()
	{
		Activate_Waypoint activator = Program.Make("Waypoint_Activator", new Vector3()).AddComponent<Activate_Waypoint>();
		// The single waypoint sits at x = 5, so a zombie at 5.5 is 0.5 away and keeps it off; at 7
		// it is 2 away and the waypoint comes back, so the limit lies between those distances.
		activator.WayPointList = Program.Waypoints("Zombie_Waypoints", new Vector3(5, 0, 0));
		activator.ZombieList = Program.Make("Zombies", new Vector3());
		Transform zombie = Program.Make("Zombie", new Vector3(5.5f, 0, 0), activator.ZombieList.transform).transform;
		GameObject waypoint = activator.WayPointList.transform.Cast<Transform>().Single().gameObject;
		waypoint.SetActive(false);
		Steps(1);
		Assert.False(waypoint.activeSelf);
		zombie.position = new Vector3(7, 0, 0);
		Steps(1);
		Assert.True(waypoint.activeSelf);
	}
}
