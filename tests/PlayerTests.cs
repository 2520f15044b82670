/*
 * Drives one player, built by Program.Player on the ground, through the prologue, the three
 * attacks, mouse and Tab targeting, axis movement, jumping and the attack pose, by setting Input
 * and stepping 0.02 s frames. Clips are checked by name through the player's Animation, whose
 * IsPlaying reports only the last clip cross-faded, and motion is checked through its Rigidbody's
 * velocity. Target builds a bare character with a TargetIndicator and Health but no AI, so only
 * the player acts on it.
 */
using UnityEngine;
using Xunit;

public class PlayerTests : LevelTest
{
	const string Idle = "act01_F03_10_Idle_01", Walk = "act02_F03_10_Walk", Run = "act03_F03_10_Run", Jump = "act04_F03_10_N_jump";
	const string Chop = "act19_F03_10_Chop_01", Kick = "act20_F03_10_Kick_01", Charm = "act12_F03_10_Charm_03";

	readonly Player_Attack player;
	readonly Animation clips;
	readonly Rigidbody body;

	public PlayerTests ()
	{
		Program.Ground();
		player = Program.Player(new Vector3());
		clips = player.GetComponent<Animation>();
		body = player.GetComponent<Rigidbody>();
	}

	Health Target (string name, Vector3 position)
	{
		GameObject character = Program.Make(name, position);
		Program.Indicate(character.transform, player);
		return character.AddComponent<Health>();
	}

	static bool Indicated (Component character) { return character.GetComponent<TargetIndicator>().Indicator.activeSelf; }

	[Fact]
	public void PrologueWalksTheNpcInThenBringsThePlayerOnStage ()
	{
		// The group is empty: in the prologue the NPC is led to NPC_Waypoint1 instead.
		NPC_AI_2 npc = Program.Prey(new Vector3(), Program.Waypoints("NPC_Waypoints"));
		Player_Entry entry = Program.Make("Player_Enter", new Vector3()).AddComponent<Player_Entry>();
		entry.Player_pos = entry.transform;
		entry.AppearTime = 1;
		Prologue prologue = Program.Make("Prologue", new Vector3()).AddComponent<Prologue>();
		prologue.NPC = npc.transform;
		prologue.Player = player.transform;
		prologue.Pleyer_Enter = entry.transform;
		prologue.Player_Control = player.GetComponent<ThirdPersonController>();
		prologue.NPC_Start = Program.Make("NPC_Start", new Vector3(0, 0, -5)).transform;
		prologue.NPC_Waypoint1 = Program.Make("NPC_Waypoint1", new Vector3()).transform;
		prologue.Player_Start = Program.Make("Player_Start", new Vector3(3, 0, 0)).transform;
		prologue.Player_End = Program.Make("Player_End", new Vector3(3, 0, 6)).transform;
		prologue.Prologue_Camera = Program.Make("Prologue_Camera", new Vector3());
		prologue.Player_Camera = Program.Make("Player_Camera", new Vector3());
		prologue.Player_Camera.SetActive(false);
		prologue.GO = Program.Make("GO", new Vector3());

		Steps(2);
		Assert.Equal(new Vector3(0, 0, -5), npc.transform.position);
		Assert.True(npc.Prologue);
		Assert.Same(prologue.NPC_Waypoint1, npc.Prologue_waypoint);
		Assert.False(player.gameObject.activeSelf);
		Assert.False(prologue.GO.activeSelf);

		Steps(5);
		Assert.False(entry.gameObject.activeSelf);
		// Nothing moves the NPC in these tests, so it is put 0.05 from NPC_Waypoint1 by hand; the
		// next frame counts it as arrived and shows the entry at Player_Start.
		npc.transform.position = new Vector3(0, 0, -0.05f);
		Steps(1);
		Assert.True(entry.gameObject.activeSelf);
		Assert.Equal(prologue.Player_Start.position, entry.transform.position);
		Assert.True(npc.Prologue_Stay);

		// 52 frames are 1.04 s, just past the AppearTime of 1: by then the entry has risen to
		// about y = 2 and gone, and the player appears at Player_Start.
		Steps(52);
		Assert.False(entry.gameObject.activeSelf);
		Assert.Equal(2f, entry.transform.position.y, 0.05f);
		Assert.True(player.gameObject.activeSelf);
		Assert.Equal(prologue.Player_Start.position, player.transform.position);
		Assert.False(npc.Prologue || npc.Prologue_Stay);

		// Player_End lies straight ahead along +z from Player_Start, so the prologue walk's
		// velocity is (0, 0, 1) times a Prologue_Speed of 1.2.
		Steps(55);
		Assert.Equal(new Vector3(0, 0, 1.2f), body.velocity);
		Assert.True(prologue.GO.activeSelf);
		Assert.False(prologue.Player_Camera.activeSelf);
		Steps(50);
		Assert.True(prologue.Player_Camera.activeSelf);
		Assert.False(prologue.Prologue_Camera.activeSelf);
		Assert.True(prologue.GO.activeSelf);
		Steps(100);
		Assert.False(prologue.GO.activeSelf);
		Assert.False(prologue.enabled);
		Assert.Equal(new Vector3(), body.velocity);
	}

	[Fact]
	public void ChopHitsTheTargetOncePerAttackTimeThenThePoseEnds ()
	{
		Health target = Target("Zombie", new Vector3(0, 0, 5));
		player.CurrentTarget = target.gameObject;
		Input.SetKey(KeyCode.Alpha1, true);
		Steps(1);
		Assert.Equal(90, target.CurrentHealth);
		Assert.True(clips.IsPlaying(Chop));
		// The first hit lands in the first frame; the second comes only between 0.90 s and 1.10 s
		// after it, 45 and 55 frames on.
		Steps(45);
		Assert.Equal(90, target.CurrentHealth);
		Steps(10);
		Assert.Equal(80, target.CurrentHealth);

		Input.SetKey(KeyCode.Alpha1, false);
		// With the key released, the chop pose still holds 40 frames (0.8 s) later and has
		// returned to Idle 15 frames after that.
		Steps(40);
		Assert.True(clips.IsPlaying(Chop));
		Steps(15);
		Assert.True(clips.IsPlaying(Idle));
	}

	[Fact]
	public void KickDamagesAndLureTakesMentalOrFiresTheHeartBullet ()
	{
		Health target = Target("NPC", new Vector3(0, 0, 5));
		player.CurrentTarget = target.gameObject;
		Input.SetKey(KeyCode.Alpha2, true);
		Steps(1);
		Assert.Equal(90, target.CurrentHealth);
		Assert.True(clips.IsPlaying(Kick));

		Input.SetKey(KeyCode.Alpha2, false);
		Input.SetKey(KeyCode.Alpha3, true);
		Steps(1);
		Assert.Equal(90, target.CurrentMental);
		Assert.Equal(90, target.CurrentHealth);
		Assert.True(clips.IsPlaying(Charm));

		// Once a HeartBullet is set, 55 more frames of holding 3 show it and take no further
		// mental.
		player.HeartBullet = Program.Make("HeartBullet", new Vector3());
		player.HeartBullet.SetActive(false);
		Steps(55);
		Assert.True(player.HeartBullet.activeSelf);
		Assert.Equal(90, target.CurrentMental);
	}

	[Fact]
	public void NothingHappensToATargetOutOfRange ()
	{
		Health target = Target("Zombie", new Vector3(0, 0, 5));
		player.CurrentTarget = target.gameObject;
		player.DamageRange = player.LureRange = 4;
		Input.SetKey(KeyCode.Alpha1, true);
		Input.SetKey(KeyCode.Alpha2, true);
		Input.SetKey(KeyCode.Alpha3, true);
		Steps(1);
		Assert.Equal(100, target.CurrentHealth);
		Assert.Equal(100, target.CurrentMental);
		Assert.True(clips.IsPlaying(Idle));
	}

	[Fact]
	public void MouseOverAndClickSelectsOncePerPress ()
	{
		Health zombie = Target("Zombie", new Vector3(0, 0, 3));
		Health npc = Target("NPC", new Vector3(0, 0, 6));
		// SendMessage calls the mouse handlers directly, as the pointer entering the collider
		// would.
		zombie.gameObject.SendMessage("OnMouseEnter");
		Input.SetMouseButton(0, true);
		Steps(1);
		Assert.Same(zombie.gameObject, player.CurrentTarget);
		Assert.True(Indicated(zombie));

		npc.gameObject.SendMessage("OnMouseEnter");
		zombie.gameObject.SendMessage("OnMouseExit");
		Assert.Same(npc.gameObject, player.MouseTarget);
		// The button has not been released, so the new MouseTarget is not taken: one selection per
		// press.
		Steps(1);
		Assert.Same(zombie.gameObject, player.CurrentTarget);

		Input.SetMouseButton(0, false);
		Steps(1);
		Input.SetMouseButton(0, true);
		Steps(1);
		Assert.Same(npc.gameObject, player.CurrentTarget);
		Assert.False(Indicated(zombie));
		Assert.True(Indicated(npc));
		npc.gameObject.SendMessage("OnMouseExit");
		Assert.Null(player.MouseTarget);
	}

	[Fact]
	public void TabSelectsTheNearestLivingCharacterStartingFromTheNpc ()
	{
		// From the player at the origin the NPC is 6 away, near is 3 away and far is 9 away.
		Health npc = Target("NPC", new Vector3(0, 0, 6));
		player.NPC = npc.gameObject;
		player.Zombies = Program.Make("Zombies", new Vector3());
		Health near = Target("Near", new Vector3(0, 0, 3));
		Health far = Target("Far", new Vector3(0, 0, 9));
		near.transform.parent = far.transform.parent = player.Zombies.transform;
		Input.SetKey(KeyCode.Tab, true);
		Steps(1);
		Assert.Same(near.gameObject, player.CurrentTarget);
		Assert.True(Indicated(near));

		// A dead zombie is skipped, so the NPC at 6 is nearest; after the NPC is lured, far at 9
		// is the only choice left.
		near.TakeDamage(100);
		Steps(1);
		Assert.Same(npc.gameObject, player.CurrentTarget);
		Assert.False(Indicated(near));

		npc.CanBeLured = true;
		npc.TakeMentalDamage(100);
		Steps(1);
		Assert.Same(far.gameObject, player.CurrentTarget);
	}

	[Fact]
	public void AxesSetTheVelocityAndPickTheClip ()
	{
		// Speed 3 times Vertical 1 along forward, which is +z at the identity rotation; 0.2 gives
		// the walk clip instead.
		Input.SetAxis("Vertical", 1);
		Steps(1);
		Assert.Equal(new Vector3(0, 0, 3), body.velocity);
		Assert.True(clips.IsPlaying(Run));
		Input.SetAxis("Vertical", 0.2f);
		Steps(1);
		Assert.True(clips.IsPlaying(Walk));
		Input.SetAxis("Vertical", -1);
		Steps(1);
		Assert.True(clips.IsPlaying(Run));
		Assert.Equal(-1, clips[Run].speed);
		Input.SetAxis("Vertical", 0);
		Steps(1);
		Assert.True(clips.IsPlaying(Idle));
	}

	[Fact]
	public void BonesTurnTowardTheDirectionOfTravel ()
	{
		Input.SetAxis("Horizontal", -1);
		Steps(1);
		Assert.Equal(new Vector3(-3, 0, 0), body.velocity);
		// Moving along -x turns the hub's yaw into the quarter between 270 and 359 degrees.
		Assert.InRange(player.GetComponent<AnimationController>().hub.eulerAngles.y, 270f, 359f);
	}

	[Fact]
	public void SpaceJumpsOnlyFromTheGroundAndTheClipComesBackAfterLanding ()
	{
		Input.SetKey(KeyCode.Space, true);
		// At y = 2 the grounded line from 2.1 to 1.9 misses the ground box, whose top is at y = 0,
		// so Space does nothing; at the origin it crosses and velocity.y becomes jumpSpeed 5.
		player.transform.position = new Vector3(0, 2, 0);
		Steps(1);
		Assert.Equal(0, body.velocity.y);
		player.transform.position = new Vector3();
		Steps(1);
		Assert.Equal(5, body.velocity.y);
		Assert.True(clips.IsPlaying(Jump));

		Input.SetKey(KeyCode.Space, false);
		player.transform.position = new Vector3(0, 2, 0);
		Steps(1);
		Assert.True(clips.IsPlaying(Jump));
		player.transform.position = new Vector3();
		Steps(1);
		Assert.True(clips.IsPlaying(Idle));
	}

	[Fact]
	public void AttackPoseHoldsTheBodyAndIgnoresTheKeys ()
	{
		player.CurrentTarget = Target("Zombie", new Vector3(0, 0, 5)).gameObject;
		Input.SetKey(KeyCode.Alpha1, true);
		Input.SetAxis("Vertical", 1);
		Steps(1);
		Input.SetKey(KeyCode.Space, true);
		Steps(5);
		// Five frames in, velocity is zero despite Vertical 1 and Space, and the chop clip still
		// plays.
		Assert.Equal(new Vector3(), body.velocity);
		Assert.True(clips.IsPlaying(Chop));
	}

	[Fact]
	public void PrologueWalksThePlayerToItsWaypointAndStopsThere ()
	{
		ThirdPersonController controller = player.GetComponent<ThirdPersonController>();
		controller.Prologue = true;
		controller.Prologue_Speed = 2;
		controller.Prologue_waypoint = Program.Make("Player_End", new Vector3(4, 0, 0)).transform;
		// Prologue overrides Vertical: with the waypoint (4, 0, 0) away and a speed of 2, velocity
		// is (2, 0, 0).
		Input.SetAxis("Vertical", 1);
		Steps(1);
		Assert.Equal(new Vector3(2, 0, 0), body.velocity);
		// From 3.99 the 0.01 left is within one step of 2 × 0.02 = 0.04, so velocity drops to
		// zero.
		player.transform.position = new Vector3(3.99f, 0, 0);
		Steps(1);
		Assert.Equal(new Vector3(), body.velocity);
	}
}
