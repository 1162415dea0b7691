/*
 * Serializable reward entry that holds a PowType, with its value and name hidden from the Unity
 * inspector.
 */
using System;

[Serializable]
public class PowReward{

	public PowType powType;
	[UnityEngine.HideInInspector] public float value=0 ;
	[UnityEngine.HideInInspector] public string name = "powerUp";
	public PowReward(){}
	public PowReward(PowType _type){
		powType=_type;
	}
}
