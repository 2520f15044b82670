/*
 * Controls a zombie that walks between waypoints until it notices a living target, then chases and
 * bites it. Each Update either runs Wander_Around, which holds the nearest active waypoint,
 * switches it off once reached and scans Targets for a live one inside Notice_Range and
 * NoticeAngle, or, with a target held, runs the attack timer, checks line of sight and records
 * trail nodes while the target is hidden. It then sets the Animator's Walk and Run flags and turns
 * toward the first trail node or CurrentTarget; this class changes only the transform's rotation.
 * Waypoints it switches off are turned back on by Activate_Waypoint.
 */
using System.Collections.Generic;
using UnityEngine;
public class FreeAI_Zombie : MonoBehaviour
{
    public int CharacterCollisionLayer = 15;
    private GameObject Target;
    public List<GameObject> Targets;
    private Transform TargetTransform;
    private Vector3 CurrentTarget;
    public bool TargetVisible;
    public bool MoveToTarget;
    public float turnspeed = 5;
    public float runspeed = 4;
    public float walkspeed = 1;
    public float Damage = 10;
    public float AttackRange = 5f;
    public float AttackInterval = 1.5f;
    public float TimeToAttack;
    public bool stop;
    public Animator char_anim;
    public CharacterController char_control;
    public bool startfollow;
    public bool EnableFollowNodePathFinding;
    public bool DebugShowPath;
    public List<Vector3> Follownodes;
    public float DistanceNodeChange = 1.5f;
    public GameObject WayPointList;
    public bool Show_Waypoints = true;
    /// <summary>
    /// Last applied value of Show_Waypoints; starting false while Show_Waypoints starts true makes
    /// the first Update show every waypoint renderer.
    /// </summary>
    private bool Show_Waypoints_d1;
    public bool pingpoing_waypoints = true;
    public GameObject NearestActiveChild;
    /// <summary>
    /// Starting bound for the nearest-waypoint search, so only waypoints closer than 99 units can
    /// be picked; reset to 99 whenever the held waypoint is dropped.
    /// </summary>
    public float Nearest = 99f;
    private bool Target_Dead;
    private Health cHealth;
    public float DisableRange = 0.01f;
    public float Notice_Range = 0.5f;
    /// <summary>
    /// Both ends of the line-of-sight check are raised this far above the two pivots.
    /// </summary>
    private Vector3 H_Add = new Vector3(0, 3, 0);
    private bool Biting;
    public float Healt = 100;
    public float Tdist_Waypoint = 40f;
    public float NoticeAngle = 45;
    public float Angle_to_Target = 45;
    void Start()
    {
        char_anim = GetComponent<Animator>();
        char_control = GetComponent<CharacterController>();
        char_anim.SetBool("Run", false);
        cHealth = (Health)GetComponent("Health");
        // Every child of WayPointList needs a MeshCollider, switched off here, and a MeshRenderer
        // for HideShowWaypoints.
        foreach (Transform t in WayPointList.transform)
        {
            t.GetComponent<MeshCollider>().enabled = false;
        }
        Target_Dead = false;
    }

    void HideShowWaypoints()
    {
        if (Show_Waypoints != Show_Waypoints_d1)
        {
            foreach (Transform t in WayPointList.transform)
            {
                t.GetComponent<MeshRenderer>().enabled = Show_Waypoints;
            }
            Show_Waypoints_d1 = Show_Waypoints;
        }
    }

    /// <summary>
    /// Keeps the held waypoint until it is reached or deactivated and searches only when none is
    /// held; the search runs on the call after the old one is dropped, so CurrentTarget keeps the
    /// old position for that frame.
    /// </summary>
    void Wander_Around()
    {
        stop = false;
        char_anim.SetBool("Run", false);
        char_anim.SetBool("Walk", true);
        if (NearestActiveChild != null)
        {
            Tdist_Waypoint = Vector3.Distance(NearestActiveChild.transform.position, transform.position);
            // Coming within DisableRange switches the waypoint off, and the check below then
            // releases it in the same call.
            if (Tdist_Waypoint < DisableRange)
            {
                NearestActiveChild.SetActive(false);
                Nearest = 99f;
            }
            if (NearestActiveChild.gameObject.activeSelf == false)
            {
                NearestActiveChild = null;
                Nearest = 99f;
            }
        }
        else
        {
            foreach (Transform child in WayPointList.transform)
            {
                if (child.gameObject.activeSelf)
                {
                    Tdist_Waypoint = Vector3.Distance(child.position, transform.position);
                    if (Tdist_Waypoint < Nearest)
                    {
                        Nearest = Tdist_Waypoint;
                        NearestActiveChild = child.gameObject;
                    }
                }
            }
        }
        if (NearestActiveChild != null)
        {
            CurrentTarget = NearestActiveChild.transform.position;
        }
        int Count = Targets.Count;
        if (Targets.Count > 0)
        {
            for (int i = 0; i < Count; i++)
            {
                Transform t = Targets[i].transform;
                Health th = (Health)Targets[i].GetComponent("Health");
                // Every Targets entry needs a Health component, read here unchecked. When several
                // live targets are in range and in view, later entries overwrite earlier ones, so
                // the last qualifying one is chased.
                if ((th.GetDead() == false) && (Vector3.Distance(t.position, transform.position) < Notice_Range))
                {
                    Angle_to_Target = Vector3.Angle(transform.forward, t.position - transform.position);
                    if (Angle_to_Target < NoticeAngle)
                    {
                        // Nothing in this class sets pingpoing_waypoints back to true, so
                        // wandering resumes only once the target is dead.
                        pingpoing_waypoints = false;
                        stop = true;
                        TargetTransform = t;
                        Target = Targets[i];
                        Target_Dead = false;
                    }
                }
            }
        }
    }


    void Update()
    {
        HideShowWaypoints();
        if (cHealth.GetDead())
        {
            char_anim.SetBool("Dead", true);

            // A still-enabled controller marks the first dead frame, so StopBiting reaches the
            // target once before the controller is switched off.
            if (char_control.enabled == true && Target != null)
            {
                NPC_AI_2 n = (NPC_AI_2)Target.GetComponent("NPC_AI_2");
                if (n)
                {
                    n.StopBiting(gameObject);
                }
            }
            char_control.enabled = false;
        }
        else
        {
            // The chase block needs TargetTransform, which only Wander_Around sets.
            if ((pingpoing_waypoints == true) || (Target_Dead))
            {
                Wander_Around();
            }
            else
                if (TargetTransform)
                {
                    Health health = (Health)Target.GetComponent("Health");
                    Target_Dead = health.GetDead();
                    float distance = Vector3.Distance(TargetTransform.position, transform.position);

                    // Once the timer is below zero a visible target within AttackRange is bitten
                    // and the timer reset, so with AttackInterval 1.5 bites come about 1.5 s
                    // apart. Out of range the timer stays negative, so a bite follows as soon as
                    // the target returns, and StopBiting is sent once when a biting run ends.
                    if (TimeToAttack < 0)
                    {
                        NPC_AI_2 n = (NPC_AI_2)Target.GetComponent("NPC_AI_2");

                        if (distance <= AttackRange)
                        {
                            if (TargetVisible)
                            {
                                TimeToAttack = AttackInterval;
                                char_anim.SetTrigger("Attack");
                                health.TakeDamage(Damage);
                                stop = true;
                                Biting = true;
                                if (n)
                                {
                                    n.StartBiting(gameObject);
                                }
                            }
                        }
                        else
                        {
                            stop = false;
                            if (Biting == true)
                            {
                                if (n)
                                {
                                    n.StopBiting(gameObject);
                                }
                                Biting = false;
                            }
                        }
                    }
                    else
                    {
                        TimeToAttack -= Time.deltaTime;
                    }

                    RaycastHit hit = new RaycastHit();
                    LayerMask mask = CharacterCollisionLayer;
                    Vector3 p1 = transform.position;
                    Vector3 p2 = TargetTransform.position;
                    Vector3 heading = (TargetTransform.position - transform.position).normalized;
                    float dot = Vector3.Dot(heading, transform.forward);

                    // A hit hides the target; a clear line makes it visible only when it is in
                    // front (dot > 0), and a clear line behind leaves TargetVisible as it was.
                    if (Physics.Linecast(p1 + H_Add, p2 + H_Add, out hit, mask))
                    {
                        TargetVisible = false;
                    }
                    else
                        if (dot > 0)
                        {
                            startfollow = true;
                            TargetVisible = true;
                        }
                }

            // Nothing in this class sets MoveToTarget back to false, so after the first sighting
            // the movement blocks below stay entered.
            if ((TargetVisible) && (Target_Dead == false))
            {
                CurrentTarget = TargetTransform.position;
                MoveToTarget = true;
            }

            if ((MoveToTarget) || (pingpoing_waypoints))
            {
                // Idle when stopped for a bite or pressing sideways against something, walk while
                // wandering or once the target is dead, run while chasing.
                if ((stop) | ((char_control.collisionFlags & CollisionFlags.Sides) != 0))
                {
                    char_anim.SetBool("Run", false);
                    char_anim.SetBool("Walk", false);
                }
                else
                    if ((pingpoing_waypoints) || (Target_Dead))
                    {
                        char_anim.SetBool("Run", false);
                        char_anim.SetBool("Walk", true);
                    }
                    else
                    {
                        char_anim.SetBool("Run", true);
                        char_anim.SetBool("Walk", false);
                    }
            }
            else
            {
                char_anim.SetBool("Run", false);
                char_anim.SetBool("Walk", false);
            }

            if (!TargetVisible)
            {
                if (EnableFollowNodePathFinding)
                    if (startfollow)
                    {

                        // The trail starts at CurrentTarget, where the target was last seen; each
                        // frame the line from the newest node to the target is blocked, the
                        // target's position is appended, and the oldest node is dropped within
                        // DistanceNodeChange.
                        if (Follownodes.Count <= 0)
                        {
                            Follownodes.Add(CurrentTarget);
                        }

                        RaycastHit hit = new RaycastHit();
                        LayerMask mask = CharacterCollisionLayer;

                        if (Physics.Linecast(Follownodes[Follownodes.Count - 1], TargetTransform.position, out hit, mask))
                        {
                            Follownodes.Add(TargetTransform.position);

                        }

                        float distfornext = Vector3.Distance(transform.position, Follownodes[0]);

                        if (distfornext < DistanceNodeChange)
                        {
                            Follownodes.Remove(Follownodes[0]);
                        }
                    }
            }
        }

        // Seeing the target again discards the trail.
        if ((TargetVisible) & (Follownodes.Count > 0))
        {
            Follownodes.Clear();
        }

        if ((DebugShowPath) && (Follownodes.Count > 0))
        {

            int Count = Follownodes.Count;

            Debug.DrawLine(Follownodes[0], transform.position, Color.green);

            for (int i = 0; i < Count; i++)
            {
                if (i < Follownodes.Count - 1)
                {
                    Debug.DrawLine(Follownodes[i], Follownodes[i + 1], Color.green);
                }
            }


        }

        if ((MoveToTarget) || (pingpoing_waypoints))
        {

            // Turns toward the oldest trail node if any, otherwise toward CurrentTarget, covering
            // turnspeed × deltaTime of the remaining turn each frame.
            if (Follownodes.Count > 0)
            {
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(Follownodes[0] - transform.position), turnspeed * Time.deltaTime);
            }
            else
            {
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(CurrentTarget - transform.position), turnspeed * Time.deltaTime);
            }
        }

        // Keeps only yaw, so points above or below do not tilt the body.
        transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
    }
}
