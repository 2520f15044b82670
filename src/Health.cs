/*
 * Holds health and mental values, filled to their maxima in Start and lowered by the damage calls;
 * outside Invincible, Update clamps both to their maxima and marks Dead once health is at or below
 * zero. Dead and Lured are never cleared here.
 */
using UnityEngine;

public class Health : MonoBehaviour {
	public float MaxHealth = 100;
	public float MaxMental = 100;
	public float CurrentHealth;
	public bool Invincible;
	public bool Dead;
	public bool Report_Death;
	public bool Lured;
	public bool CanBeLured ;
	public float CurrentMental;
	// Use this for initialization
	void Start () {
		CurrentHealth = MaxHealth;
		CurrentMental = MaxMental;
	}
	
	// Update is called once per frame
	void Update () {
		// Invincible refills health every frame and skips the death check; TakeDamage does not
		// kill it either.
		if(Invincible)
		{
			CurrentHealth = MaxHealth;
		}
		else
		{
		if (CurrentHealth <= 0)
		{
			CurrentHealth = 0;
			Dead = true;
		}
		
		if (CurrentHealth > MaxHealth)
		{
			CurrentHealth = MaxHealth;
		}
		
		if (CurrentMental > MaxMental)
		{
			CurrentMental = MaxMental;
		}
		}
	}
	
	public void TakeDamage (float Damage)
	{
			// Damage equal to current health kills: 10 health taking 10 leaves 0 and sets Dead.
			if (CurrentHealth > Damage)
			{
				CurrentHealth = CurrentHealth - Damage;
			}
			else
			{
				CurrentHealth = 0;
				if (Invincible == false)
				{
					Dead = true;
				}
			}
	}

	public void TakeMentalDamage (float Mental)
	{
			if (CurrentMental > Mental)
			{
				CurrentMental = CurrentMental - Mental;
			}
			else
			{
				CurrentMental = 0;
				// Draining mental to zero lures only when CanBeLured is set.
				if (CanBeLured == true)
				{
					Lured = true;
				}
			}
	}

	public float GetHealt(){
		return CurrentHealth;
	}

	public float GetMental(){
		return CurrentMental;
	}

	public bool GetDead(){
		return Dead;
	}

	public bool GetLured(){
		return Lured;
	}
}
