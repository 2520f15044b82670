/*
 * Steers a prey character each physics step, away from a predator or after it. Each step it reads
 * the dead and lured flags from the Health component. A dead character plays its death animation
 * and loads the game-over scene after a countdown. A lured one follows Predator within a distance
 * band. Otherwise it checks line of sight to Predator, keeps an alarm state that has a gap between
 * two distances, and while escaping steers toward the nearest visible waypoint that points away
 * from the predator. Prologue flags set from outside, bite events and collision callbacks change
 * whether it runs or steers.
 */
using System.Collections.Generic;
using UnityEngine;


public class NPC_AI_2 : MonoBehaviour {

	public Transform 			Predator;
	public bool PredatorNoticed;
	public bool EscapeFromPredator;
	public GameObject 	WayPointList;
	public GameObject 	CollisionWayPointList;
	public GameObject 	NearestActiveChild;
	public bool			Debug_Print;
	public bool Prologue;
	public bool Prologue_walking;
	public bool Prologue_Stay;
	public Transform Prologue_waypoint;

	/*** Bite stuff ****/
	private bool 		BiteOngoing;
	/// <summary>
	/// Holds each biter at most once; running is suppressed while this list is non-empty.
	/// </summary>
	public List<GameObject> Biters;
	
	public int 		CharacterCollisionLayer = 15;
	public float 	turnspeed=5;
	public float 	runspeed=5;
	public float    FeelSafe=10;
	public float    FeelDanger=3;
	public float    Tdist = 40;
	public float    Tdist_Waypoint = 40;
	public float    WayPoint_disable_range = 1;
	public float    DangerAngle = 45;
	public float    Nearest = 99;
	public float    Active_Range = 10f;
	public bool     Contact=true;
	public bool Show_Waypoints = true;
	/// <summary>
	/// Last visibility applied to the waypoint renderers, so they are only touched when
	/// Show_Waypoints changes.
	/// </summary>
	private bool Show_Waypoints_d1=true;

	public Animator char_anim;
	private bool startfollow;

	public bool IsDead;

	private Health 	cHealth;

	public bool coll;

	public bool isLured;
	
	public float    TimeInDeathToEndScreen = 5;
	
	public float    FollowDistanceLimit     = 1.0f;
	public float    FollowDistanceTolerance = 0.05f;
	
	private void  Start (){
		char_anim = GetComponent<Animator>();

		// Turns off waypoint mesh colliders so the markers neither collide nor block the linecasts
		// used for sight checks.
		foreach(Transform child in WayPointList.transform)
			child.GetComponent<MeshCollider>().enabled = false;

		cHealth 		= 	( Health ) GetComponent( "Health" );
		IsDead 			= 	cHealth.Dead;
		coll			=	false;
	}


	private void ShowHideWaypoints(){
		// Both flags start true, so nothing happens until Show_Waypoints is first set false.
		if (Show_Waypoints != Show_Waypoints_d1) {
			foreach (Transform child in WayPointList.transform)
				child.GetComponent <MeshRenderer> ().enabled = Show_Waypoints;
			Show_Waypoints_d1 = Show_Waypoints;
		}
	}

	private void FixedUpdate (){

		ShowHideWaypoints();
		IsDead 	=	cHealth.GetDead();
		isLured =   cHealth.GetLured ();

		if(IsDead)
		{
			char_anim.SetBool("Dead", true);
			// Counts down in physics time; with the default 5 the scene changes about five seconds
			// after death.
			TimeInDeathToEndScreen -= Time.deltaTime;
			if(TimeInDeathToEndScreen <= 0)
			{
				Application.LoadLevel("Game_Over_Prey_Death");
			}
		}
		else
		{
			if ( Predator != null )
			{
				if (isLured) {
					// Tdist_Waypoint is reused here to hold the distance to the predator; the
					// field Tdist is left unchanged while lured.
					Tdist_Waypoint  = Vector3.Distance(Predator.transform.position, transform.position);
					
					float Tdist = Tdist_Waypoint;
					// Keeps a band around FollowDistanceLimit: with 1.0 and 0.05 it runs toward
					// the predator beyond 1.05 and stops below 0.95. Between the two, the previous
					// Run state and rotation are kept.
					if(Tdist>FollowDistanceLimit + FollowDistanceTolerance)
					{
						char_anim.SetBool ("Run", true);
						transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(Predator.transform.position - transform.position), turnspeed * Time.deltaTime);
					}
					else if(Tdist<FollowDistanceLimit - FollowDistanceTolerance)
					{
						char_anim.SetBool("Run", false);
						transform.rotation = Quaternion.Euler(new Vector3(0,0,0));
					}
				} else {
					Tdist  = Vector3.Distance(Predator.transform.position, transform.position);
				
					Vector3 Predator_offset = new Vector3(0,3,0);
	
					RaycastHit Predator_hit = new RaycastHit();
					LayerMask Predator_mask = CharacterCollisionLayer;

					// Both ends are raised 3 units, so anything on the mask between the two raised
					// points hides the predator and clears the noticed state.
					if (Physics.Linecast (transform.position + Predator_offset, Predator.transform.position + Predator_offset, out Predator_hit, Predator_mask))
					{
						PredatorNoticed = false;
						Contact = false;
					}
					else
					{
						// Because of the gap between FeelDanger and FeelSafe (defaults 3 and 10),
						// a visible predator 3–10 units away leaves the current flags as they are.
						if(Tdist<FeelDanger)
						{
							startfollow = true;
							PredatorNoticed= true;
							Contact=true;
						}

						if(Tdist>FeelSafe)
						{
							startfollow=false;
							EscapeFromPredator = false;
							PredatorNoticed = false;
							Contact=false;
						}
					}

					if(PredatorNoticed)
					{
						EscapeFromPredator = true;
					}

					// Priority is Prologue_Stay, then Prologue, then escape. Running while
					// escaping is held off during a bite.
					if(this.Prologue_Stay)
					{
						char_anim.SetBool("Run", false);
					}
					else if(this.Prologue)
					{
						char_anim.SetBool("Run", true);
						this.GetComponent<Rigidbody>().MoveRotation(Quaternion.Slerp(transform.rotation, Quaternion.LookRotation (this.Prologue_waypoint.transform.position - transform.position), turnspeed * Time.deltaTime));
					}
					else if(EscapeFromPredator && !BiteOngoing)
					{
						char_anim.SetBool("Run", true);
					}
					else
					{
						char_anim.SetBool("Run", false);
					}
				
					if(EscapeFromPredator && !Prologue_Stay && !this.Prologue)
					{
						foreach(Transform child in WayPointList.transform)
						{
							RaycastHit WayPoint_hit = new RaycastHit();
							// Waypoints hidden behind the mask are skipped; the ends are raised
							// half as high as in the predator check.
							if (Physics.Linecast (transform.position + Predator_offset / 2f, child.position + Predator_offset / 2f, out WayPoint_hit, Predator_mask))
							{
								if(Debug_Print) print("Linecast Hit: " + child.name);
							}
							else
							{
								Tdist_Waypoint  = Vector3.Distance(child.position, transform.position);
						
								// A disabled waypoint named "Active" comes back once the NPC is
								// more than Active_Range from it horizontally; y is flattened so
								// height does not count.
								if(child.name == "Active")
								{
									if(!child.gameObject.activeSelf)
									{
										Vector3 WP = child.position;
										Vector3 NPC = transform.position;
										WP.y = NPC.y;
										float Dist = Vector3.Distance( WP, transform.position );

										if(Dist>Active_Range) child.gameObject.SetActive(true);
									}
								}

								// Nearest carries over between steps and starts at 99, so a
								// waypoint must beat the best distance found so far, not just the
								// best in this pass.
								if(child.gameObject.activeSelf && Tdist_Waypoint<Nearest)
								{
									Vector3 Offset = WayPointList.transform.position ;
									Vector3 WayPoint = child.position;
									float Angle_Waypoint = Vector3.Angle(transform.forward, WayPoint-transform.position) ;
									float Angle_Predator_to_Waypoint = Vector3.Angle(transform.forward, Predator.position-transform.position) ;
									// Vector3.Angle gives 0–180 degrees. With the waypoint at 120
									// and the predator at 20 from forward, Angle is 100, which is
									// beyond DangerAngle 45, so the waypoint is accepted.
									float Angle = Angle_Waypoint - Angle_Predator_to_Waypoint;
							
									if(Debug_Print) print("Angle: "+Angle+" Angle to Predator: "+Angle_Predator_to_Waypoint+" Angle to waypoint: "+Angle_Waypoint + " Predator: "+Predator.position + " Waypoint: " + WayPoint+ "child: " + child.position +" parent:" + Offset);
							
									if(Angle>DangerAngle || Angle<-DangerAngle)
									{
										Nearest = Tdist_Waypoint;
										NearestActiveChild = child.gameObject;
									}
								}
							}
						}

						if(NearestActiveChild!=null)
						{
							if(coll==false)
							{
								// Steering is skipped while OnCollisionStay holds coll true, so
								// the collision turn is not overridden.
								transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(NearestActiveChild.transform.position - transform.position), turnspeed * Time.deltaTime);
							}
						}
						else
						{
							transform.rotation = Quaternion.Euler(new Vector3(0,0,0));
						}

						// Reaching the chosen waypoint disables it, unless it is named
						// "Avoid_point", and restarts the search from 99.
						if(Nearest<WayPoint_disable_range)
						{
							if(NearestActiveChild.name!="Avoid_point")
							{
								NearestActiveChild.SetActive(false);
							}

							Nearest=99f;
							NearestActiveChild=null;
						}
					}
					else
					{
						// When not escaping the choice is dropped, so the next escape picks a
						// fresh waypoint.
						Nearest=99f;
						NearestActiveChild=null;
					}
				}
			}
		}

		// Clears pitch and roll after every rotation above, keeping the character upright.
		transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
	}

	/*** Handle the bite started event ***/
	public void StartBiting (GameObject Biter)
	{
		// Set on every call, even if this biter is already listed.
		BiteOngoing = true;
		
		bool exists = false;
		if( Biters.Count > 0 )
		{
			for(var i = 0 ; i < Biters.Count ; i++)
			{
				if(Biters[i] == Biter)
					exists = true;
			}
		}
		if(exists == false)
			Biters.Add(Biter);
	}

	/*** Handle the bite stoppid event ***/
	public void StopBiting (GameObject Biter)
	{
		if( Biters.Count > 0 )
		{
			for(var i = 0 ; i < Biters.Count ; i++)
			{
				if(Biters[i] == Biter)
					Biters.Remove(Biter);
			}
		}
		// The bite state ends only when no biters remain.
		if( Biters.Count == 0 )
		{
			BiteOngoing = false;
		}
	}

	void OnCollisionStay (Collision collision){
		Vector3 dir = collision.relativeVelocity;
		// Turns toward the relative velocity of the contact each physics step while touching.
		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(dir), turnspeed * Time.deltaTime);
		coll=true;
	}

	void OnCollisionExit (){
		coll=false;
	}

	void OnControllerColliderHit (ControllerColliderHit hit){
		Vector3 dir = hit.normal;
		// Only mostly horizontal normals (y below 0.5), meaning walls rather than floor, trigger
		// the rerouting search.
		if(dir.y < 0.5f)
		{
			RaycastHit WayPoint_hit = new RaycastHit();
			LayerMask WayPoint_mask = CharacterCollisionLayer;
			Vector3 WayPoint_offset = new Vector3(0,3,0);

			if(Debug_Print) print("Collision dir " + dir);
			// Starts at 100 so any visible collision waypoint within that distance becomes
			// NearestActiveChild. The escape logic then continues from this choice.
			Nearest = 100;
			foreach(Transform child in CollisionWayPointList.transform)
			{
				if (Physics.Linecast (transform.position + WayPoint_offset / 2f, child.position + WayPoint_offset / 2f, out WayPoint_hit, WayPoint_mask))
				{
					if(Debug_Print) print("Linecast Hit: " + child.name);
				}
				else
				{
					Tdist_Waypoint  = Vector3.Distance(child.position, transform.position);
					if(Tdist_Waypoint < Nearest)
					{
						Nearest = Tdist_Waypoint;
						NearestActiveChild = child.gameObject;
					}
				}
			}
		}
	}
}
