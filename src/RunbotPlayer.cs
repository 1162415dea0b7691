/*
 * Drives the runner. It moves forward and adds to distance only while GameMode is Running and the
 * runner is not dead. It reacts to its LifeModule's death and gives timed invulnerability through
 * the shield. GameMode reads distance and calls Revive, and automatic shield charges come from
 * robotSpecs and are shown on the HUD.
 */
using System;
using UnityEngine;

public class RunbotPlayer : MonoBehaviour
{
	[Serializable]
	public class RobotSpecs
	{
		public int maxAutoArmorCharges;
		public int currentAutoArmorCharges;
		public int maxAutoShieldCharges;
		public int currentAutoShieldCharges;
		public int maxAutoShootCharges;
		public int currentAutoShootCharges;
		public float shieldCooldown;
		public float shieldActiveTime;
	}

	public enum CHARACTER_STATES { Idle, Running, Dead }

	public RobotSpecs robotSpecs = new RobotSpecs();
	public CHARACTER_STATES currentState;
	public bool skipShootAction;
	public bool shieldActive;
	public float maxnumberOfCollisionsLeft;
	public Gradient lifeColors = new Gradient();
	public float speed = 10f;
	public float distance;

	private LifeModule lifeModule;

	private void Awake()
	{
		this.lifeModule = this.GetComponent<LifeModule>();
		this.lifeModule.OnKilled += this.Killed;
		// Blackboard.Instance must already exist, since the strength upgrade's current value is
		// read here.
		this.maxnumberOfCollisionsLeft = Blackboard.Instance.saveData.powerUpStrength.currentValue;
	}

	private void Update()
	{
		if (this.currentState == CHARACTER_STATES.Dead || GameMode.Instance.gameState != GameMode.GAME_STATE.Running)
			return;
		this.currentState = CHARACTER_STATES.Running;
		// At speed 10 and 60 frames per second, each frame adds about 0.167 to distance.
		float step = this.speed * Time.deltaTime;
		this.transform.Translate(Vector3.forward * step);
		this.distance += step;
	}

	public Color GetLifeColor(float _percentage)
	{
		return this.lifeColors.Evaluate(_percentage);
	}

	public void Kill(GameObject _killer)
	{
		this.lifeModule.Kill(_killer);
	}

	private void Killed(GameObject _whoHasDied)
	{
		this.currentState = CHARACTER_STATES.Dead;
	}

	public void Revive()
	{
		this.lifeModule.Revive();
		this.currentState = CHARACTER_STATES.Running;
	}

	public void EnableShield(bool _automatic)
	{
		if (_automatic)
		{
			// Without charges an automatic shield does nothing; a manual one costs no charge.
			if (this.robotSpecs.currentAutoShieldCharges <= 0)
				return;
			this.robotSpecs.currentAutoShieldCharges--;
			GameHudCanvas.Instance.shieldCharges.UpdateCharges(-1);
		}
		this.shieldActive = true;
		this.lifeModule.invulnerable = true;
		// Cancelling first restarts the timer, so a second activation is not cut short by the
		// DisableShield still pending from the first.
		this.CancelInvoke("DisableShield");
		this.Invoke("DisableShield", this.robotSpecs.shieldActiveTime);
	}

	private void DisableShield()
	{
		this.shieldActive = false;
		this.lifeModule.invulnerable = false;
	}
}
