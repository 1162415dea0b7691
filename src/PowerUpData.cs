/*
 * Serializable pair of current and maximum values for a power-up, with a parameterless constructor
 * and one that copies another instance.
 */
using System;

[Serializable]
public class PowerUpData
{
	public float currentValue;
	public float maxValue;

	public PowerUpData()
	{
	}

	public PowerUpData(float _currentValue, float _maxValue)
	{
		this.currentValue = _currentValue;
		this.maxValue = _maxValue;
	}

	public PowerUpData(PowerUpData _data) : this(_data.currentValue, _data.maxValue)
	{
	}
}
