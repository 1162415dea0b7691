/*
 * Adds to mission progress counters kept by key in the save data; the first instance is kept as
 * Instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class BravoMissionManager : MonoBehaviour
{
	public static BravoMissionManager Instance;

	void Awake()
	{
		if (Instance == null)
			Instance = this;
	}

	public void IncreaseValue(string _key, float _amount = 1f)
	{
		Dictionary<string, float> progress = Blackboard.Instance.saveData.missionsProgress;
		float value;
		// A missing key leaves value at 0, so the first call starts from zero; nothing is saved
		// here.
		progress.TryGetValue(_key, out value);
		progress[_key] = value + _amount;
		Debug.Log("mission " + _key + ": " + progress[_key]);
	}
}
