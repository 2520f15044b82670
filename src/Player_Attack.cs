/*
 * Turns player input into attacks and target selection each physics step. It first returns expired
 * chop, kick or charm animations to normal. If a target is set and in range, keys 1, 2 and 3 chop,
 * kick or lure it, and each action has its own cooldown time. A left-click takes the indicator's
 * MouseTarget, and Tab picks the nearest living zombie, or the NPC. Each switch tells the old and
 * new TargetIndicator, turning the old off and the new on.
 */
using UnityEngine;

public class Player_Attack : MonoBehaviour {

	/*** public variables ***/
	public GameObject 		CurrentTarget;									// handled by the indicator class
	public GameObject		HeartBullet;
	public bool TargetOnhold;
	public GameObject		MouseTarget;									// handled by the indicator class
	public GameObject		Zombies;
	public GameObject		NPC;
	public AnimationController target;

	/*** private variables ***/
	private bool MouseDown;
	private bool			Charming;
	private bool			Chopping;
	private bool			Kicking;

	/*** configurable attributes ***/
	public float 			AttackTime = 1;
	public float 			KickTime = 1;
	public float 			LureTime = 1;
	public float 			Damage = 10f;
	public float			LureAmount = 10;
	public float			DamageRange = 20;
	public float 			LureRange = 20;

	/*** Attack times, for rule enforcment of how fast attacks can be done*/
	private float			NextAttack		= -1;
	private float			NextLure		= -1;
	private float			NextKick		= -1;



	// Use this for initialization
	void Start () {
		
		// find animation controller if it isn't set..
		if( target == null)
			target 		= 	( AnimationController ) GetComponent( "AnimationController" );

	}
	
	void FixedUpdate () {
		CheckResetAttacks ();
		if(CurrentTarget != null){
			float distanceToTarget = Vector3.Distance(transform.position, CurrentTarget.transform.position);

			if(distanceToTarget < DamageRange && Input.GetKey(KeyCode.Alpha1)){
				DoAttackToTarget();
			}

			if(distanceToTarget < DamageRange && Input.GetKey(KeyCode.Alpha2)){
				DoAttackKickToTarget();
			}

			if(distanceToTarget < LureRange  && Input.GetKey(KeyCode.Alpha3)){
				DoLureTarget();
			}
		}

		if(Input.GetMouseButton( 0 ))
		{
			// MouseDown makes the switch happen only on the first step of a press, not on every
			// step the button is held.
			if(MouseTarget != null & !MouseDown)
			{

				TargetIndicator ti;
				if(CurrentTarget != null)
				{
					ti = ( TargetIndicator ) CurrentTarget.GetComponent( "TargetIndicator" );
					if(ti!=null)
					{
						ti.TargetUpdate(false);
					}
				}

				CurrentTarget = MouseTarget;
				ti = ( TargetIndicator ) CurrentTarget.GetComponent( "TargetIndicator" );
				if(ti!=null)
				{
					ti.TargetUpdate(true);
				}
			}
			MouseDown = true;
		}
		else
		{
			MouseDown = false;
		}

		// very simple targeting algorytm
		if(Input.GetKey (KeyCode.Tab))
		{
			// start with NPC 
			Health cHealth = ( Health ) NPC.GetComponent( "Health" );
			float d = Vector3.Distance(transform.position,NPC.transform.position);
			GameObject sel = NPC;
			
			// If the NPC is dead or lured, the first active living zombie is taken whatever its
			// distance; after that only closer ones win. If none qualify, the NPC stays selected.
			bool default_ = cHealth.GetDead() || cHealth.GetLured();
			
			foreach(Transform child in Zombies.transform)
			{
				if(child.gameObject.activeSelf)
				{
					float d_child = Vector3.Distance(transform.position,child.position);
					
					if(d_child < d || default_)
					{
						Health cChildHealth = ( Health ) child.gameObject.GetComponent( "Health" );
						
						// Dead zombies are never selected, even if closer.
						if(!cChildHealth.GetDead())
						{
							default_=false;
							
							d = d_child;
							sel =child.gameObject;
						}
					}
				}
			}

			TargetIndicator ti;
			if(CurrentTarget != null)
			{
				ti = ( TargetIndicator ) CurrentTarget.GetComponent( "TargetIndicator" );
				if(ti!=null)
				{
					ti.TargetUpdate (false);
				}
			}
			
			CurrentTarget = sel;
			ti = ( TargetIndicator ) CurrentTarget.GetComponent( "TargetIndicator" );
			if(ti!=null)
			{
				ti.TargetUpdate(true);
			}
		}
	}

	private void DoAttackKickToTarget(){
		// Cooldown check: a kick at Time.time 5.0 with KickTime 1 blocks further kicks until after
		// 6.0. CheckResetAttacks uses the same time to end the kick animation.
		if(NextKick < Time.time){
			NextKick = Time.time + KickTime;
			Chopping = false;
			Charming = false;
			Kicking = true;
			target.GoKick();

			if (CurrentTarget == null) {
				// The kick animation and cooldown are already spent even without a target.
				print("Attack: Taget is null");
			} else {

				Health cHealth 		= ( Health ) CurrentTarget.GetComponent( "Health" );
				cHealth.TakeDamage( Damage );
			}
		}
	}

	private void DoAttackToTarget(){
		if(NextAttack < Time.time){
			NextAttack = Time.time + AttackTime;
			Chopping = true;
			Charming = false;
			Kicking = false;
			target.GoChop();

			if (CurrentTarget == null) {
				print("Attack: Taget is null");
			} else {
				Health cHealth 		= ( Health ) CurrentTarget.GetComponent( "Health" );
				cHealth.TakeDamage( Damage );
			}
		}
	}

	private void DoLureTarget(){
		if (NextLure < Time.time) {
			NextLure = Time.time + LureTime;
			Chopping = false;
			Charming = true;
			Kicking = false;
			target.GoCharm ();

			if (CurrentTarget == null) {
				print ("Lure: Taget is null");
			} else {
					// With a HeartBullet assigned, the lure only activates it and deals no mental
					// damage here; otherwise LureAmount is applied directly.
					if (HeartBullet != null) {
					HeartBullet.gameObject.SetActive (true);
					}
					else {
					Health cHealth = (Health)CurrentTarget.GetComponent ("Health");
					cHealth.TakeMentalDamage (LureAmount);
					}
				}

		
						}
		}

		/*** attack timers are all updated in fixed update, this is some kind of update cycle stuff ***/
	void CheckResetAttacks() {
		// Each animation flag returns to normal once its own cooldown has passed, so an action
		// looks as long as its cooldown time.
		if(Charming && NextLure < Time.time){
			Charming = false;
			target.GoNormal();
		}

		if(Kicking && NextKick < Time.time){
			Kicking = false;
			target.GoNormal();
		}

		if(Chopping && NextAttack < Time.time){
			Chopping = false;
			target.GoNormal();
		}
	}


}
