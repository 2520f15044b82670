using UnityEngine;

public class Cull : MonoBehaviour {
	public bool CullAtStart;
	// Use this for initialization
	void Start () {
		// Only drawing is turned off; scripts and colliders on the object keep working.
		if (CullAtStart)
		renderer.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
