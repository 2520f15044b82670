using UnityEngine;

public class Rotate : MonoBehaviour {
	public bool	bRotate = true;
	public float Rot_Speed = 12;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(bRotate)
		{
			// Degrees per second: 12 gives one full turn every 30 seconds.
			transform.Rotate(0,Rot_Speed * Time.deltaTime ,0);
		}

		// Return starts the first level and Escape quits.
		if(Input.GetKey(KeyCode.Return))
			Application.LoadLevel("Level_1");

		if(Input.GetKey(KeyCode.Escape))
			Application.Quit();
	}
}
