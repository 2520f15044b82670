// The host's part for one level: it builds in code the objects that the level's scene would hold,
// sets the references that the scene would set, and steps frames of 1/50 s while Tab, then 1, is
// held. It stands in for root motion by moving each character along its facing while its Animator
// runs or walks it. The tests build their objects with the same methods.
using System;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Position is set as a world value before parenting; the parent only adds the new object to
	/// that Transform's children, which enumerating the parent yields, and a null parent leaves the
	/// object at the root.
	/// </summary>
	public static GameObject Make (string name, Vector3 position, Transform parent = null)
	{
		GameObject made = new GameObject(name);
		made.transform.position = position;
		made.transform.parent = parent;
		return made;
	}

	// Each waypoint carries the MeshCollider and MeshRenderer that the AI scripts switch.
	public static GameObject Waypoints (string name, params Vector3[] points)
	{
		GameObject group = Make(name, new Vector3());
		foreach (Vector3 point in points)
		{
			GameObject waypoint = Make("Waypoint", point, group.transform);
			waypoint.AddComponent<MeshCollider>();
			waypoint.AddComponent<MeshRenderer>();
		}
		return group;
	}

	public static void Ground ()
	{
		// A 100 by 1 by 100 box centred half a unit down puts its top face at y = 0, so a grounded
		// check from 0.1 above to 0.1 below a character standing at y = 0 crosses it.
		GameObject ground = Make("Ground", new Vector3(0, -0.5f, 0));
		ground.layer = 8;
		ground.AddComponent<BoxCollider>().size = new Vector3(100, 1, 100);
	}

	public static Player_Attack Player (Vector3 position)
	{
		GameObject player = Make("Player", position);
		// None of these components' Start methods run here; they run on the first PlayerLoop.Step,
		// after Main has set every reference.
		player.AddComponent<Rigidbody>();
		player.AddComponent<Animation>();
		player.AddComponent<ThirdPersonController>();
		AnimationController animation = player.AddComponent<AnimationController>();
		// Each bone is a child of the player at a fixed height above position, from the root at 0
		// to the neck at 1.6.
		animation.root = Make("Root", position, player.transform).transform;
		animation.hub = Make("Hub", position + new Vector3(0, 1, 0), player.transform).transform;
		animation.spine = Make("Spine", position + new Vector3(0, 1.1f, 0), player.transform).transform;
		animation.spine1 = Make("Spine1", position + new Vector3(0, 1.2f, 0), player.transform).transform;
		animation.spine2 = Make("Spine2", position + new Vector3(0, 1.3f, 0), player.transform).transform;
		animation.spine3 = Make("Spine3", position + new Vector3(0, 1.4f, 0), player.transform).transform;
		animation.neck = Make("Neck", position + new Vector3(0, 1.6f, 0), player.transform).transform;
		player.AddComponent<Health>();
		return player.AddComponent<Player_Attack>();
	}

	public static NPC_AI_2 Prey (Vector3 position, GameObject waypoints)
	{
		GameObject npc = Make("NPC", position);
		npc.AddComponent<Animator>();
		npc.AddComponent<Rigidbody>();
		// CanBeLured lets mental damage lure this NPC once its mental reaches zero.
		npc.AddComponent<Health>().CanBeLured = true;
		NPC_AI_2 prey = npc.AddComponent<NPC_AI_2>();
		prey.WayPointList = waypoints;
		// Each call makes its own collision waypoint group holding one point at (0, 0, 15).
		prey.CollisionWayPointList = Waypoints("NPC_Collision_Waypoints", new Vector3(0, 0, 15));
		return prey;
	}

	public static FreeAI_Zombie Zombie (Vector3 position, GameObject zombies, GameObject waypoints)
	{
		// Parenting under zombies makes this character one of the group's children, which is where
		// Tab targeting finds zombies.
		GameObject zombie = Make("Zombie", position, zombies.transform);
		zombie.AddComponent<Animator>();
		zombie.AddComponent<CharacterController>();
		zombie.AddComponent<Health>();
		FreeAI_Zombie hunter = zombie.AddComponent<FreeAI_Zombie>();
		hunter.WayPointList = waypoints;
		return hunter;
	}

	public static void Indicate (Component character, Player_Attack player)
	{
		TargetIndicator indicator = character.gameObject.AddComponent<TargetIndicator>();
		indicator.Indicator = Make("Indicator", character.transform.position, character.transform);
		// The indicator starts hidden; TargetUpdate shows it while the character is the player's
		// target.
		indicator.Indicator.SetActive(false);
		indicator.Player = player;
	}

	static void Move (Animator animator, float runSpeed, float walkSpeed)
	{
		// Run wins when both flags are set, and neither gives 0; were runSpeed 5, a 0.02 s frame
		// would move the character 0.1 along its forward.
		float speed = animator.GetBool("Run") ? runSpeed : animator.GetBool("Walk") ? walkSpeed : 0;
		// This runs after PlayerLoop.Step, so the scripts see the new position only on the next
		// frame.
		animator.transform.position += animator.transform.forward * (speed * Time.deltaTime);
	}

	static void Main ()
	{
		Ground();
		Player_Attack player = Player(new Vector3());
		NPC_AI_2 prey = Prey(new Vector3(1, 0, 5.5f), Waypoints("NPC_Waypoints", new Vector3(10, 0, 20), new Vector3(-10, 0, 20)));
		GameObject zombies = Make("Zombies", new Vector3());
		// The zombie starts 2.5 from the prey, inside the Notice_Range of 10 set below.
		FreeAI_Zombie zombie = Zombie(new Vector3(1, 0, 3), zombies, Waypoints("Zombie_Waypoints", new Vector3(5, 0, 0), new Vector3(-5, 0, 0)));
		Activate_Waypoint activator = Make("Waypoint_Activator", new Vector3()).AddComponent<Activate_Waypoint>();
		activator.WayPointList = zombie.WayPointList;
		activator.ZombieList = zombies;

		zombie.Targets.Add(prey.gameObject);
		zombie.Notice_Range = 10;
		prey.Predator = zombie.transform;
		player.NPC = prey.gameObject;
		player.Zombies = zombies;
		Indicate(prey, player);
		Indicate(zombie, player);

		GameObject hud = Make("HUD", new Vector3());
		GUIText text = hud.AddComponent<GUIText>();
		HUDFPS fps = hud.AddComponent<HUDFPS>();
		// AddComponent has already filled helptxt with an empty list, so lines can be added at
		// once.
		fps.TargetHealt = prey.GetComponent<Health>();
		fps.helptxt.Add("Tab: target the nearest");
		fps.helptxt.Add("1: chop, 2: kick, 3: lure");

		string shown = null;
		// 250 frames of 0.02 s are 5 s: Tab is held for the first 25 (0.5 s) and 1 for the other
		// 225.
		for (int frame = 0; frame < 250; frame++)
		{
			Input.SetKey(KeyCode.Tab, frame < 25);
			Input.SetKey(KeyCode.Alpha1, frame >= 25);
			PlayerLoop.Step(0.02f);
			Move(prey.char_anim, prey.runspeed, 0);
			Move(zombie.char_anim, zombie.runspeed, zombie.walkspeed);
			// Prints the HUD text only when it changes; while it is still null nothing prints.
			if (text.text != shown)
				Console.WriteLine(shown = text.text);
		}
		Console.WriteLine("Health: player {0}, NPC {1}, zombie {2}", player.GetComponent<Health>().CurrentHealth, fps.TargetHealt.CurrentHealth, zombie.GetComponent<Health>().CurrentHealth);
	}
}
