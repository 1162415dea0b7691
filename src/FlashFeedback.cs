/*
 * Shows its renderer for a set number of seconds: Activate enables it and records the start time,
 * and Update hides it once the span has passed. Calling Activate again restarts the span.
 */
using UnityEngine;

public class FlashFeedback : MonoBehaviour {

	float beginTime = 0;
	float lifeTime = 0;
	
	bool activated = false;

	void Start () {
		GetComponent<Renderer>().enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		if (!activated)		
			return;
			
		if (Time.timeSinceLevelLoad > beginTime + lifeTime)
		{
			Deactivate ();
		}
	}
	
	void Deactivate()
	{
		activated=false;
		GetComponent<Renderer>().enabled=false;
	}

	public void Activate (float _lifeTime)
	{
		lifeTime = _lifeTime;
		beginTime = Time.timeSinceLevelLoad;
		GetComponent<Renderer>().enabled = true;
		activated = true;
	}
}
