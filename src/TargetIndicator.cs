using UnityEngine;

/// <summary>
/// Sits on each character the player can target. It shows Indicator while the character is the
/// current target, and keeps the player's MouseTarget while the mouse is over the character.
/// </summary>
public class TargetIndicator : MonoBehaviour {
	public GameObject Indicator;
	public Player_Attack Player;

	public void TargetUpdate (bool Targeted) {
		Indicator.SetActive(Targeted);
	}

	void OnMouseEnter () {
		Player.MouseTarget = gameObject;
	}

	// Another character the mouse has since entered keeps the target.
	void OnMouseExit () {
		if(Player.MouseTarget == gameObject)
			Player.MouseTarget = null;
	}
}
