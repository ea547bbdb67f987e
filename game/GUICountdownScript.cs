/*
 * Shows a one-time GUIText countdown that starts on the first frame the linked object's
 * TriggerScript reports activation, or at once if nothing is linked or it has no TriggerScript.
 */
using UnityEngine;

public class GUICountdownScript : MonoBehaviour {
    public float countdownTimeSeconds = 10.0f;
	public GameObject triggerOnlyWhenThisTriggerActivated;
	
	bool beenActivated;
	bool isActive;
	float currentTime;
	
	public bool CountdownFinished {
		get {
			return beenActivated && isActive == false;
		}
	}
	
	// Use this for initialization
	void Start () {
		if (guiText != null)
		{
			guiText.enabled = false;
		}
		else
		{
			Debug.LogError ("GUICountdownScript " + gameObject.name + " is not attached to a GUIText");
		}
	}
	
	// Update is called once per frame
	void Update () {
		bool doStart = true;
		
		if (beenActivated == false && triggerOnlyWhenThisTriggerActivated != null)
		{
			TriggerScript triggerScript = triggerOnlyWhenThisTriggerActivated.GetComponent(typeof(TriggerScript)) as TriggerScript;
			if (triggerScript != null && triggerScript.triggerActivated == false)
			{
				doStart = false;
			}
		}
		
		if (beenActivated == false && doStart)
		{
			beenActivated = true;
			isActive = true;
			currentTime = countdownTimeSeconds;
		}
		
		if (isActive)
		{
			// Counts down by frame time and shows whole seconds rounded up, so 2.3 shows 3; at
			// zero the text hides and CountdownFinished becomes true.
			currentTime -= Time.deltaTime;
			if (currentTime <= 0)
			{
				currentTime = 0;
				isActive = false;
				if (guiText != null)
				{
					guiText.enabled = false;
				}
			}
			else
			{
				if (guiText != null)
				{
					guiText.enabled = true;
					guiText.text = "" + Mathf.CeilToInt(currentTime);
				}
			}
		}
	}
}
