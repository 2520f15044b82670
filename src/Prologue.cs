/*
 * Runs the intro sequence as a state machine stepped in Update. Start places the NPC and player
 * and hides the player, the entry object and the GO sign. The NPC is sent to its first waypoint
 * through NPC_AI's prologue flags. When it arrives it is told to stay, and the entry object is
 * shown at the player start. Once that object has turned itself off, the player appears and the
 * NPC is released. Then Wait_Time shows GO, switches cameras, and finally returns control to the
 * player and disables this component.
 */
using UnityEngine;
 
public class Prologue : MonoBehaviour {
	public Transform NPC;
	public Transform Player;
	public Transform Pleyer_Enter;
	
	public Transform NPC_Start;
	public Transform NPC_Waypoint1;
	public Transform NPC_End;
	
	public Transform Player_Start;
	public Transform Player_End;
	
	public NPC_AI_2	NPC_AI;
	public ThirdPersonController Player_Control;
	
	public float Player_Speed = 1.2f;
	
	public float minDistance = 0.1f;
	public float CameraChangeDist = 0.3f;
	
	public float Wait_Before_Start = 4;
	public float Wait_Before_Main_Camera = 2;
	public float Wait_Before_Start_logo = 1;
	public float Wait_Time;
	public bool  Wait_Before_Start_done;
	public bool  Wait_Before_Main_Camera_done;
	public bool  Wait_Before_Start_logo_done;
	
	public GameObject Prologue_Camera;
	public GameObject Player_Camera;
	public GameObject GO;
	
	private float Tdist_Waypoint;
	
	enum PrologueState {
		PreStart, 
		Start, 
		NPCWalkingToPoint1,
		Player_Enter_Stage,
		PlayerToWalkPlayerPointEnd,
		NPCRunToNPCPointEnd
		}
	
	private PrologueState state;
	
	// Use this for initialization
	void Start () {
		// Set the start positions of the player and the NPC
		NPC.position = NPC_Start.position;
		Player.position = Player_Start.position;
		
		NPC_AI = NPC.GetComponent<NPC_AI_2>();
		
		// hide player and startscreen
		Player.gameObject.SetActive(false);
		Pleyer_Enter.gameObject.SetActive(false);
		GO.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		switch(state)
		{
		case PrologueState.PreStart:
			{
				// NPC_AI is filled in Start, so this mainly waits for Player_Control to be
				// assigned.
				if(NPC_AI!=null && Player_Control!=null)
				{
					state = PrologueState.Start;
				}
				break;
			}
		case PrologueState.Start:
			{
				state = PrologueState.NPCWalkingToPoint1;
				NPC_AI.Prologue_waypoint = NPC_Waypoint1;
				NPC_AI.Prologue = true;
				
				break;
			}
		case PrologueState.NPCWalkingToPoint1:
			{
				Tdist_Waypoint  = Vector3.Distance(NPC.position, NPC_Waypoint1.position);
				// The NPC must come within minDistance (default 0.1) of the waypoint before the
				// player enters.
				if(Tdist_Waypoint<minDistance)
				{
					MonoBehaviour.print("NPCWalkingToPoint1 -> Player_Enter_Stage");
					
					Player_Control.Prologue 			= true;
					Player_Control.Prologue_Speed 		= this.Player_Speed;
					Player_Control.Prologue_waypoint 	= this.Player_End;
					
					Pleyer_Enter.position = Player_Start.position;
					Pleyer_Enter.gameObject.SetActive(true);
					
					Player.position = Player_Start.position;
					NPC_AI.Prologue_Stay = true;
					
					state = PrologueState.Player_Enter_Stage;
				}
				
				break;
			}
		case PrologueState.Player_Enter_Stage:
			{
				// Waits for the entry object to become inactive before showing the player.
				if(!Pleyer_Enter.gameObject.activeSelf)
				{
					MonoBehaviour.print("Player_Enter_Stage -> PlayerToWalkPlayerPointEnd");
					state = PrologueState.PlayerToWalkPlayerPointEnd;
					
					Player.gameObject.SetActive(true);
					NPC_AI.Prologue = false;
					NPC_AI.Prologue_Stay = false;
				}
				
				break;
			}
		case PrologueState.PlayerToWalkPlayerPointEnd:
			{
				Tdist_Waypoint  = Vector3.Distance(Player.position, Player_End.position);
				
				// Measured from entering this state: with defaults GO appears after 1 s, the
				// camera switches after 2 s, and at 4 s control is returned.
				Wait_Time += Time.deltaTime;
				
				// GO
				if(Wait_Time>Wait_Before_Start_logo && !Wait_Before_Start_logo_done)
				{
					Wait_Before_Start_logo_done = true;
					GO.SetActive(true);
				}
				
				// camera
				if(Wait_Time>Wait_Before_Main_Camera && !Wait_Before_Main_Camera_done)
				{
					Wait_Before_Main_Camera_done = true;
					
					Prologue_Camera.SetActive(false);
					Player_Camera.SetActive(true);
				}
				
				if(Wait_Time>Wait_Before_Start && !Wait_Before_Start_done)
				{
					Wait_Before_Start_done = true;
					
					Player_Control.Prologue = false;
					
					state = PrologueState.NPCRunToNPCPointEnd;
					
					GO.SetActive(false);
					
					// Disabling the component stops Update, so the last state is never processed.
					this.enabled = false;
				}
				break;
			}
		case PrologueState.NPCRunToNPCPointEnd:
			{
				
				// No actions; the component is already disabled when this state is set.
				break;
			}
		}
	}
	
	
}
