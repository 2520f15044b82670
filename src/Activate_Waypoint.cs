/*
 * Reactivates waypoints each frame: any inactive child of WayPointList is switched back on once no
 * child of ZombieList lies within Active_Range of it, so a waypoint stays off only while a zombie
 * is near.
 */
using UnityEngine;

public class Activate_Waypoint : MonoBehaviour { 
	public GameObject WayPointList;
	public GameObject ZombieList;
	public float Active_Range = 1f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () { 
		foreach (Transform t in WayPointList.transform)
		{ 
			if ( t.gameObject.activeSelf == false)
			{
				bool Activate = false;
				foreach (Transform z in ZombieList.transform)
				{   
				float Zombietowaypoint = Vector3.Distance(t.position, z.position);
					if (Zombietowaypoint < Active_Range )
					{
						Activate = true;
					}
				}
				if (Activate == false)
				{
						t.gameObject.SetActive(true);
				}
			}

		}
	
	}
}
