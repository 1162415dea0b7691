/*
 * Tracks health and death for one object and raises OnKilled once per death until Revive clears
 * it.
 */
using UnityEngine;

public class LifeModule : MonoBehaviour
{
	public delegate void Killed(GameObject _whoHasDied);

	public event Killed OnKilled;

	public float maxLife = 100f;
	public float currentLife;
	public bool invulnerable;

	private bool dead;

	private void Awake()
	{
		this.currentLife = this.maxLife;
	}

	public float GetPercentage()
	{
		return this.currentLife / this.maxLife;
	}

	public void Damage(float _amount)
	{
		if (this.invulnerable || this.dead)
			return;
		// Health never drops below zero: with 30 left, Damage(50) gives 0 and kills.
		this.currentLife = Mathf.Max(0f, this.currentLife - _amount);
		if (this.currentLife == 0f)
			this.Kill(null);
	}

	public void Kill(GameObject _killer)
	{
		if (this.dead)
			return;
		this.dead = true;
		this.currentLife = 0f;
		// Listeners receive this object, not _killer.
		if (this.OnKilled != null)
			this.OnKilled(this.gameObject);
	}

	public void Revive()
	{
		this.dead = false;
		this.currentLife = this.maxLife;
	}
}
