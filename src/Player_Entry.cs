using UnityEngine;

public class Player_Entry : MonoBehaviour {
	public Transform Player_pos;

	public float AppearDone;
	public float AppearSize = 2;
	public float AppearTime = 10;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		// Raises Player_pos by AppearSize over AppearTime seconds: 2 units over 10 s is 0.2 per
		// second. The last step may overshoot slightly.
		if(AppearDone < AppearSize)
		{
			float Appear = AppearSize/AppearTime * Time.deltaTime;
			Vector3 AppearVector = Vector3.up * Appear;
			Player_pos.position += AppearVector;
			AppearDone+= Appear;
		}
		else
		{
			// Deactivating its own object marks the entry as finished.
			gameObject.SetActive(false);
		}
	}
}
