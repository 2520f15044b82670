/*
 * Drives NPC_AI_2 prey through small scripted scenes and checks how it reacts: noticing a predator
 * only when it is near and unblocked, choosing and switching off waypoints, being lured, following
 * its prologue waypoint, being bitten, dying, showing waypoints and turning on collision. Each
 * test builds its scene with the Prey helper, then moves objects or toggles colliders and advances
 * the simulation with Steps. Each assertion reads the prey's fields and animator bools as the
 * preceding Steps call left them, so the order of edits and steps matters.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PreyTests : LevelTest
{
	/// <summary>
	/// Places the prey at the origin with an NPC_Waypoints list holding the given positions, which
	/// is empty when none are passed, and sets a Zombie at the predator position as its Predator.
	/// </summary>
	static NPC_AI_2 Prey (Vector3 predator, params Vector3[] waypoints)
	{
		NPC_AI_2 prey = Program.Prey(new Vector3(), Program.Waypoints("NPC_Waypoints", waypoints));
		prey.Predator = Program.Make("Zombie", predator).transform;
		return prey;
	}

	/// <summary>
	/// The tests treat the animator's Run bool as the sign that the prey is fleeing or moving.
	/// </summary>
	static bool Running (NPC_AI_2 prey) { return prey.char_anim.GetBool("Run"); }

	[Fact]
	public void PreyNoticesANearPredatorOnlyInSight ()
	{
		// The predator starts 5 units behind the prey, and with the wall off it is still expected
		// to go unnoticed.
		NPC_AI_2 prey = Prey(new Vector3(0, 0, -5));
		// The wall stands between the prey and the predator's next position, 2 units behind the
		// prey.
		BoxCollider wall = Program.Make("Wall", new Vector3(0, 0, -1)).AddComponent<BoxCollider>();
		wall.size = new Vector3(4, 8, 0.2f);
		wall.enabled = false;
		Steps(1);
		Assert.False(prey.PredatorNoticed);

		// At 2 units the predator is near enough, but the enabled wall must keep it unnoticed.
		prey.Predator.position = new Vector3(0, 0, -2);
		wall.enabled = true;
		Steps(1);
		Assert.False(prey.PredatorNoticed);
		Assert.False(Running(prey));

		// Turning the wall off alone switches notice and running on, and turning it back on
		// switches notice off, so sight is tested again on every step.
		wall.enabled = false;
		Steps(1);
		Assert.True(prey.PredatorNoticed);
		Assert.True(Running(prey));
		wall.enabled = true;
		Steps(1);
		Assert.False(prey.PredatorNoticed);

		// At 11 units with a clear view, the prey is expected neither to flee nor to run.
		wall.enabled = false;
		prey.Predator.position = new Vector3(0, 0, -11);
		Steps(1);
		Assert.False(prey.EscapeFromPredator);
		Assert.False(Running(prey));
	}

	[Fact]
	public void PreyRunsToAVisibleWaypointAwayFromThePredatorAndSwitchesItOff ()
	{
		// One waypoint lies toward the predator, one ahead to the right and one ahead to the left,
		// and the wall below stands between the origin and the left one.
		NPC_AI_2 prey = Prey(new Vector3(0, 0, -2), new Vector3(0, 0, -5), new Vector3(6, 0, 6), new Vector3(-3, 0, 3));
		GameObject[] waypoints = prey.WayPointList.transform.Cast<Transform>().Select(t => t.gameObject).ToArray();
		prey.WayPointList.transform.position = new Vector3(0, 0, 10);
		BoxCollider wall = Program.Make("Wall", new Vector3(-1.5f, 0, 1.5f)).AddComponent<BoxCollider>();
		wall.size = new Vector3(1, 8, 1);
		Steps(1);
		// The second waypoint is expected because the first lies toward the predator and the third
		// is hidden, and the yaw range checks that the prey has started turning right.
		Assert.Same(waypoints[1], prey.NearestActiveChild);
		Assert.InRange(prey.transform.eulerAngles.y, 1f, 45f);

		// Putting the prey next to its chosen waypoint should switch that waypoint off and clear
		// it as the target, while leaving the other two active.
		prey.transform.position = new Vector3(5.5f, 0, 5.5f);
		Steps(1);
		Assert.False(waypoints[1].activeSelf);
		Assert.Null(prey.NearestActiveChild);
		Assert.True(waypoints[0].activeSelf && waypoints[2].activeSelf);
	}

	[Fact]
	public void LuredPreyRunsUpToThePredatorAndStopsClose ()
	{
		// With Lured set, the prey runs toward the predator on the +x side, so its yaw falls
		// between 1 and 89 degrees.
		NPC_AI_2 prey = Prey(new Vector3(5, 0, 0));
		prey.GetComponent<Health>().Lured = true;
		Steps(1);
		Assert.True(Running(prey));
		Assert.InRange(prey.transform.eulerAngles.y, 1f, 89f);
		// At 4.1, which is 0.9 units from the predator, it is expected to stop running.
		prey.transform.position = new Vector3(4.1f, 0, 0);
		Steps(1);
		Assert.False(Running(prey));
	}

	[Fact]
	public void PrologueWalkTurnsThePreyToFaceItsWaypoint ()
	{
		// The predator is 20 units away, beyond the 11 units the first test treats as unnoticed,
		// so fleeing does not interfere with the prologue walk.
		NPC_AI_2 prey = Prey(new Vector3(0, 0, -20));
		prey.Prologue = true;
		prey.Prologue_waypoint = Program.Make("NPC_Waypoint1", new Vector3(5, 0, 0)).transform;
		// The prologue waypoint lies on +x, which is a yaw of 90 degrees, accepted within 1
		// degree.
		Steps(100);
		Assert.True(Running(prey));
		Assert.Equal(90f, prey.transform.eulerAngles.y, 1f);
	}

	[Fact]
	public void BitesStopTheRunUntilTheLastBiterLetsGo ()
	{
		NPC_AI_2 prey = Prey(new Vector3(0, 0, -2));
		GameObject first = Program.Make("Zombie", new Vector3()), second = Program.Make("Zombie", new Vector3());
		// The first biter is passed twice, yet Biters is expected to hold two entries, so a
		// repeated biter is not added again.
		prey.StartBiting(first);
		prey.StartBiting(second);
		prey.StartBiting(first);
		Steps(1);
		Assert.Equal(2, prey.Biters.Count);
		// While the prey is bitten, EscapeFromPredator stays set but running stops, and running
		// resumes only after both biters let go.
		Assert.True(prey.EscapeFromPredator);
		Assert.False(Running(prey));
		prey.StopBiting(first);
		Steps(1);
		Assert.False(Running(prey));
		prey.StopBiting(second);
		Steps(1);
		Assert.True(Running(prey));
	}

	[Fact]
	public void DeadPreyPlaysDeadThenEndsTheGame ()
	{
		NPC_AI_2 prey = Prey(new Vector3(0, 0, -2));
		// With a value of 1, the end screen is expected to be absent just after death but present
		// after 50 more steps.
		prey.TimeInDeathToEndScreen = 1;
		Steps(1);
		// The Dead bool is expected one step later, so 100 damage is treated as lethal here.
		prey.GetComponent<Health>().TakeDamage(100);
		Steps(1);
		Assert.True(prey.char_anim.GetBool("Dead"));
		Assert.Null(Application.loadedLevelName);
		Steps(50);
		Assert.Equal("Game_Over_Prey_Death", Application.loadedLevelName);
	}

	[Fact]
	public void ShowWaypointsHidesAndShowsThem ()
	{
		NPC_AI_2 prey = Prey(new Vector3(0, 0, -20), new Vector3(0, 0, 5));
		Transform waypoint = prey.WayPointList.transform.Cast<Transform>().Single();
		Steps(1);
		// After a step the waypoint's collider is expected off, while its renderer follows
		// Show_Waypoints both ways.
		Assert.False(waypoint.GetComponent<MeshCollider>().enabled);
		Assert.True(waypoint.renderer.enabled);
		prey.Show_Waypoints = false;
		Steps(1);
		Assert.False(waypoint.renderer.enabled);
		prey.Show_Waypoints = true;
		Steps(1);
		Assert.True(waypoint.renderer.enabled);
	}

	[Fact]
	public void CollisionTurnsThePreyAlongTheContact ()
	{
		NPC_AI_2 prey = Prey(new Vector3(0, 0, -20));
		Steps(1);
		// The message is sent directly rather than through a physical contact; a relative velocity
		// along +x should turn the prey to a yaw between 1 and 89 degrees and set coll, which
		// OnCollisionExit clears.
		prey.gameObject.SendMessage("OnCollisionStay", new Collision { relativeVelocity = new Vector3(1, 0, 0) });
		Assert.InRange(prey.transform.eulerAngles.y, 1f, 89f);
		Assert.True(prey.coll);
		prey.gameObject.SendMessage("OnCollisionExit");
		Assert.False(prey.coll);
	}
}
