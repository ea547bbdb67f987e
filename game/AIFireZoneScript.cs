using UnityEngine;

public class AIFireZoneScript : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		// Logs an error if there is no collider, so setup still makes the zone an invisible
		// trigger.
		if(collider == null)
		{
			Debug.LogError("AIFireZoneScript " + gameObject.name + " is not attached to a collider!");
		}

		if(collider != null)
		{
			collider.isTrigger = true;
		}

		if(renderer != null)
		{
			renderer.enabled = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
