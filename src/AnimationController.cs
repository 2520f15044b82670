/*
 * Plays legacy Animation clips from a small state machine and the rigidbody's velocity, then
 * twists the upper-body bones toward the direction of travel. Start verifies every reference and
 * subscribes to the ThirdPersonController's onJump; FixedUpdate returns air states to Normal once
 * grounded, Update cross-fades the current state's clip, and LateUpdate rotates the bones. Chop,
 * Kick and Charm, set by the public Go methods, zero the velocity every frame and make
 * GetAllowedMove false until GoNormal or a jump changes the state.
 */
using UnityEngine;

[RequireComponent(typeof(ThirdPersonController))]
public class AnimationController : MonoBehaviour
{
 // Types
 private enum CharacterState
 {
  Normal,
  Jumping,
  Falling,
  Landing,
  Chop,
	Kick,
	Charm
 }

 // Public members
 public Animation target;
 public Rigidbody rigidbody;
 public Transform root;
 public Transform spine;
 public Transform spine1;
 public Transform spine2;
 public Transform spine3;
 public Transform neck;
 public Transform hub;
 public float walkSpeed = 0.2f;
 public float runSpeed = 1f;
 public float rotationSpeed = 6f;
 public float shuffleSpeed = 7f; // Speed at which the model will turn on the spot
 public float runningLandingFactor = 0.2f;
 /// <summary>
 /// Cleared on jump and set again only by a FixedUpdate that finds the character airborne, so the
 /// grounded frames right after a jump are not taken as a landing.
 /// </summary>
 private bool canLand = true;

 // Private memebers
 private ThirdPersonController controller;
 private CharacterState state;
 private float currentRotation;
 private Vector3 lastRootForward;
 // Properties
 private Vector3 HorizontalMovement
 {
  get { return new Vector3(rigidbody.velocity.x, 0, rigidbody.velocity.z); }
 }

 // Methods
 void Reset()
 {
  Setup();
 }
 void Setup()
 {
  if (target == null)
   target = GetComponent<Animation>();
  if (rigidbody == null)
   rigidbody = GetComponent<Rigidbody>();
 }

 void Start()
 { 
  Setup();
  if (VerifySetup())
  { 
   controller = GetComponent<ThirdPersonController>();
   controller.onJump += OnJump;
   currentRotation = 0;
   lastRootForward = root.forward;
  }
 }
 bool VerifySetup()
 {
  return
   VerifySetup(target, "target") &&
   VerifySetup(rigidbody, "rigidbody") &&
    VerifySetup(root, "root") &&
   VerifySetup(spine, "spine") &&
   VerifySetup(spine1, "spine1") &&
   VerifySetup(spine2, "spine2") &&
   VerifySetup(spine3, "spine3") &&
   VerifySetup(neck, "neck") &&
   VerifySetup(hub, "hub");
 }

 /// <summary>
 /// A missing reference is logged and disables the component, so none of its update methods run;
 /// the &amp;&amp; chain above stops at the first gap, so one error is logged per start.
 /// </summary>
 bool VerifySetup(Component component, string name)
 {
  if (component == null)
  {
   Debug.LogError("No " + name + " assigned. Please correct and restart.");
   enabled = false;
   return false;
  }
  return true;
 }

 void OnJump()
 {
  canLand = false;
  state = CharacterState.Jumping;
 }

 void OnLand()
 {
  canLand = false;
  state = CharacterState.Landing;
 }
 void Fall() //NOT CALLED
 {
  if (controller.Grounded)
   return;

  state = CharacterState.Falling;
 }

 void Land()
 {
  if (state != CharacterState.Landing)
   return;

state = CharacterState.Normal;
 }

 void FixedUpdate()
 {
  // Are we grounded
  if (controller.Grounded)
  {
   if (state == CharacterState.Falling || (state == CharacterState.Jumping && canLand))
   {
    // Land turns Landing straight into Normal, so the Landing state never outlasts this call.
    OnLand();
    Land();
   }
  }
  else
  {
   if (state == CharacterState.Jumping)
   {
    canLand = true;
   }
  }
 }
 public void GoNormal() { state = CharacterState.Normal;	 }
public void GoChop() { state = CharacterState.Chop;	 }
	public void GoKick() { state = CharacterState.Kick;	 }
	public void GoCharm() { state = CharacterState.Charm;	 }
 
 void Update()
 {
  switch (state)
  {
   case CharacterState.Jumping:
    target.CrossFade("act04_F03_10_N_jump");
    break;
   case CharacterState.Chop:
    target.CrossFade("act19_F03_10_Chop_01");
    rigidbody.velocity = new Vector3(0, 0, 0);
    break;
	   case CharacterState.Kick:
    target.CrossFade("act20_F03_10_Kick_01");
    rigidbody.velocity = new Vector3(0, 0, 0);
    break;
	   case CharacterState.Charm:
    target.CrossFade("act12_F03_10_Charm_03");
    rigidbody.velocity = new Vector3(0, 0, 0);
    break;
   case CharacterState.Normal:
    // Are they moving, if not, have they stopped suddenly, or are they shuffling?
    Vector3 hoziontalMovement = HorizontalMovement;
    // Slower than walkSpeed counts as standing; while root.forward is more than 1° from the
    // remembered facing, that facing is slerped toward it and Idle is not cross-faded, letting an
    // on-the-spot turn play out first.
    if (hoziontalMovement.magnitude < walkSpeed)
    {
     // Have we stopped suddenly?
     if (Vector3.Angle(lastRootForward, root.forward) > 1f)
       lastRootForward = Vector3.Slerp(lastRootForward, root.forward, Time.deltaTime * shuffleSpeed);
     else
       target.CrossFade("act01_F03_10_Idle_01");
    }
    else
    {
			AnimationState walkState = target["act02_F03_10_Walk"];
	     // Negative Vertical input plays Walk and Run at speed -1, in reverse; with walkSpeed 0.2
	     // and runSpeed 1, a horizontal speed of 0.5 picks Walk and 1.5 picks Run.
	     float direction = Input.GetAxis("Vertical") < 0 ? -1 : 1;
     target["act03_F03_10_Run"].speed = direction;
		 walkState.speed = direction;
     if (hoziontalMovement.magnitude < runSpeed)
       target.CrossFade("act02_F03_10_Walk");
     else
       target.CrossFade("act03_F03_10_Run");
     lastRootForward = root.forward;
    }
    break;
  }
 }

 void LateUpdate()
 {
  // Enable turning to face direction of travel
  float forwardsAngle = 0;
  Vector3 hoziontalMovement = HorizontalMovement;
  if (hoziontalMovement.magnitude >= walkSpeed)
  {
   forwardsAngle = Vector3.Angle(hoziontalMovement, new Vector3(root.forward.x, 0, root.forward.z));
   // The angle is unsigned, so it is negated when the velocity is nearer root's left than its
   // right; with backward input it is moved 180 toward zero, so moving straight back (180) gives 0
   // and the body does not twist.
   if (Vector3.Angle(hoziontalMovement, root.right) > Vector3.Angle(hoziontalMovement, root.right * -1f))
    forwardsAngle *= -1f;
   if (Input.GetAxis("Vertical") < 0)
    forwardsAngle += forwardsAngle > 0 ? -180 : 180;
  }

  // The smoothed angle is applied on top of this frame's animated pose: hub turns by all of it,
  // spine1 to spine3 each turn back by a fifth and the neck by two fifths about spine3, so chest
  // and head partly counter the hub.
  currentRotation = Mathf.Lerp(currentRotation, forwardsAngle, Time.deltaTime * rotationSpeed);

  // Apply to the different bone transforms
  hub.RotateAround(hub.position, root.up, currentRotation);
  spine1.RotateAround(spine1.position, root.up, currentRotation * -0.2f);
  spine2.RotateAround(spine2.position, root.up, currentRotation * -0.2f);
  spine3.RotateAround(spine3.position, root.up, currentRotation * -0.2f);
  neck.RotateAround(spine3.position, root.up, currentRotation * -0.4f);
 }
	public bool GetAllowedMove()
	{
		if (state == CharacterState.Chop || state == CharacterState.Kick || state == CharacterState.Charm)
			return false;
		return true;
	}

}
