using UnityEngine;

/// <summary>
/// Moves the player by setting its Rigidbody's velocity from the Horizontal and Vertical axes;
/// AnimationController reads that velocity to pick idle, walk or run. While Prologue is set the keys
/// are ignored and the player walks to Prologue_waypoint.
/// </summary>
public class ThirdPersonController : MonoBehaviour {
	public float speed = 3;
	public float jumpSpeed = 5;
	public float groundedCheckDistance = 0.1f;

	public bool Prologue;
	public float Prologue_Speed = 1;
	public Transform Prologue_waypoint;

	public event System.Action onJump;

	private Rigidbody body;
	private AnimationController animationController;

	// A short line from just above the feet down to just below them.
	public bool Grounded
	{
		get { return Physics.Linecast(transform.position + Vector3.up * groundedCheckDistance, transform.position - Vector3.up * groundedCheckDistance); }
	}

	void Start () {
		body = GetComponent<Rigidbody>();
		animationController = GetComponent<AnimationController>();
	}

	void FixedUpdate () {
		if(Prologue)
		{
			Vector3 toWaypoint = Prologue_waypoint.position - transform.position;
			toWaypoint.y = 0;
			// Stops once the next step would reach the waypoint.
			if(toWaypoint.magnitude > Prologue_Speed * Time.deltaTime)
				body.velocity = toWaypoint.normalized * Prologue_Speed;
			else
				body.velocity = new Vector3(0, body.velocity.y, 0);
			return;
		}

		// Attack poses forbid movement.
		if(!animationController.GetAllowedMove())
			return;

		Vector3 move = (transform.right * Input.GetAxis("Horizontal") + transform.forward * Input.GetAxis("Vertical")) * speed;
		body.velocity = new Vector3(move.x, body.velocity.y, move.z);

		if(Input.GetKey(KeyCode.Space) && Grounded)
		{
			body.velocity = new Vector3(move.x, jumpSpeed, move.z);
			if(onJump != null)
				onJump();
		}
	}
}
