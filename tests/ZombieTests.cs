/*
 * Checks FreeAI_Zombie behaviour: wandering between waypoints, noticing targets, biting and
 * letting go, wandering again, following nodes after losing sight, and dying. The constructor
 * builds one zombie per test at the origin with two waypoints and a Notice_Range of 10. The Prey
 * helper adds each new prey to the zombie's Targets, so a test only places prey and steps. Biting
 * is recorded on the prey's Biters and damage on its Health, so assertions read both objects.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ZombieTests : LevelTest
{
	readonly FreeAI_Zombie zombie;

	public ZombieTests ()
	{
		// The first waypoint is 5 units away and the second 8, so the first is the nearer one.
		zombie = Program.Zombie(new Vector3(), Program.Make("Zombies", new Vector3()), Program.Waypoints("Zombie_Waypoints", new Vector3(5, 0, 0), new Vector3(-8, 0, 0)));
		zombie.Notice_Range = 10;
	}

	NPC_AI_2 Prey (Vector3 position)
	{
		// The prey gets an empty waypoint list, and adding it to Targets is what puts it within
		// the zombie's reach.
		NPC_AI_2 prey = Program.Prey(position, Program.Waypoints("NPC_Waypoints"));
		zombie.Targets.Add(prey.gameObject);
		return prey;
	}

	[Fact]
	public void ZombieWalksToTheNearestActiveWaypointAndSwitchesItOff ()
	{
		GameObject[] waypoints = zombie.WayPointList.transform.Cast<Transform>().Select(t => t.gameObject).ToArray();
		Steps(1);
		Assert.Same(waypoints[0], zombie.NearestActiveChild);
		Assert.True(zombie.char_anim.GetBool("Walk"));
		Assert.InRange(zombie.transform.eulerAngles.y, 1f, 89f);
		// The waypoint's MeshCollider is expected to be off once the zombie has chosen it.
		Assert.False(waypoints[0].GetComponent<MeshCollider>().enabled);

		// Reaching the waypoint switches it off on one step, and the next step picks the second
		// waypoint.
		zombie.transform.position = waypoints[0].transform.position;
		Steps(1);
		Assert.False(waypoints[0].activeSelf);
		Steps(1);
		Assert.Same(waypoints[1], zombie.NearestActiveChild);
	}

	[Fact]
	public void ZombieNoticesOnlyALivingTargetNearAndInFront ()
	{
		// One prey is behind, one is in front at 12 (beyond Notice_Range 10) and one is dead in
		// front at 3; none should be noticed, so pingpoing_waypoints stays true until a living
		// prey appears in front at 3.
		Prey(new Vector3(0, 0, -3));
		Prey(new Vector3(0, 0, 12));
		Prey(new Vector3(1, 0, 3)).GetComponent<Health>().Dead = true;
		Steps(2);
		Assert.True(zombie.pingpoing_waypoints);
		Prey(new Vector3(-1, 0, 3));
		Steps(1);
		Assert.False(zombie.pingpoing_waypoints);
	}

	[Fact]
	public void ZombieBitesAVisibleTargetInRangeEveryIntervalAndLetsGoOutOfRange ()
	{
		NPC_AI_2 prey = Prey(new Vector3(0, 0, 2));
		Health health = prey.GetComponent<Health>();
		// One 10-point bite lands within 3 steps, the next comes not within 70 more steps but
		// within 10 after that, so the bite interval lies between 73 and 83 steps.
		Steps(3);
		Assert.Equal(90, health.CurrentHealth);
		Assert.True(zombie.char_anim.GetBool("Attack"));
		Assert.Equal(new[] { zombie.gameObject }, prey.Biters);
		Steps(70);
		Assert.Equal(90, health.CurrentHealth);
		Steps(10);
		Assert.Equal(80, health.CurrentHealth);

		// At 8 units the prey is out of range, so no bite lands over 80 steps and Biters is
		// emptied.
		prey.transform.position = new Vector3(0, 0, 8);
		Steps(80);
		Assert.Equal(80, health.CurrentHealth);
		Assert.Empty(prey.Biters);
	}

	[Fact]
	public void ZombieWandersAgainOnceItsTargetIsDead ()
	{
		Health health = Prey(new Vector3(0, 0, 2)).GetComponent<Health>();
		// A MaxHealth of 10 makes the first bite lethal; Walk goes off, then returns two steps
		// later along with a new waypoint target.
		health.MaxHealth = 10;
		Steps(3);
		Assert.True(health.Dead);
		Assert.False(zombie.char_anim.GetBool("Walk"));
		Steps(2);
		Assert.True(zombie.char_anim.GetBool("Walk"));
		Assert.NotNull(zombie.NearestActiveChild);
	}

	[Fact]
	public void ZombieFollowsATrailOfNodesAfterLosingSight ()
	{
		NPC_AI_2 prey = Prey(new Vector3(0, 0, 4));
		// An AttackRange of 1 keeps the zombie from biting the prey 4 units away; the wall starts
		// disabled, and the corner stands between the zombie's later spot and the prey's new one.
		zombie.AttackRange = 1;
		zombie.EnableFollowNodePathFinding = true;
		BoxCollider wall = Program.Make("Wall", new Vector3(0, 0, 2)).AddComponent<BoxCollider>();
		wall.size = new Vector3(10, 8, 0.2f);
		wall.enabled = false;
		BoxCollider corner = Program.Make("Corner", new Vector3(1.5f, 0, 4)).AddComponent<BoxCollider>();
		corner.size = new Vector3(0.2f, 8, 2);
		Steps(2);
		Assert.True(zombie.TargetVisible);

		// Enabling the wall and moving the prey hides it, and Follownodes then holds the last
		// position where it was seen and the new one.
		wall.enabled = true;
		prey.transform.position = new Vector3(3, 0, 4);
		Steps(1);
		Assert.False(zombie.TargetVisible);
		Assert.Equal(new[] { new Vector3(0, 0, 4), new Vector3(3, 0, 4) }, zombie.Follownodes);

		// Moving the zombie to 0.5 units from the first node drops that node from the trail.
		zombie.transform.position = new Vector3(0, 0, 3.5f);
		Steps(1);
		Assert.Equal(new[] { new Vector3(3, 0, 4) }, zombie.Follownodes);

		// With the corner gone the prey is in sight again, and the trail is cleared.
		corner.enabled = false;
		Steps(1);
		Assert.True(zombie.TargetVisible);
		Assert.Empty(zombie.Follownodes);
	}

	[Fact]
	public void DeadZombieStopsBitingAndItsController ()
	{
		NPC_AI_2 prey = Prey(new Vector3(0, 0, 2));
		Steps(3);
		Assert.Single(prey.Biters);
		// After 100 damage the dead zombie is expected to release its bite on the prey and disable
		// its char_control.
		zombie.GetComponent<Health>().TakeDamage(100);
		Steps(1);
		Assert.True(zombie.char_anim.GetBool("Dead"));
		Assert.Empty(prey.Biters);
		Assert.False(zombie.char_control.enabled);
	}
}
