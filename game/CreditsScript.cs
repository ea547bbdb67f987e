/*
 * Shows or hides a persistent credits panel from a static flag and pauses the player while it is
 * up. Escape toggles it on the start screen, and any touch closes it once MainScript no longer
 * asks to wait a frame. LateUpdate copies the flag to PlayerScript.PausedCredits every frame,
 * which is what clears the pause after closing.
 */
using UnityEngine;

public class CreditsScript : MonoBehaviour {

private static bool creditsVisible = false;



public static CreditsScript TheCreditsScript
	{
	get {return(theCreditsScript);}
	}

public static bool CreditsVisible
	{
	set {
		// Only a real change acts, so repeated assignments do not repeat the recursive update or
		// the touch-release wait; with no instance yet only the flag changes, and Start applies it
		// later.
		if(creditsVisible != value)
			{
			creditsVisible = value;
			if(theCreditsScript != null)
				{
				SetVisibilityRecursively(theCreditsScript.gameObject, creditsVisible);
				MainScript.TouchWaitForRelease();
				
				if(creditsVisible == true)
					{
					PlayerScript.PausedCredits = creditsVisible;
					}
				}
			}
		}
	get {return(creditsVisible);}
	}

private static void SetVisibilityRecursively(GameObject obj, bool visible)
	{
	if(obj.renderer != null)
		{
		obj.renderer.enabled = visible;
		}
	if(obj.guiText != null)
		{
		obj.guiText.enabled = visible;
		}
	if(obj.guiTexture != null)
		{
		obj.guiTexture.enabled = visible;
		}
	
	for(int child = 0 ; child < obj.transform.childCount ; child ++)
		{
		SetVisibilityRecursively(obj.transform.GetChild(child).gameObject, visible);
		}
	}

void Awake()
	{
	DontDestroyOnLoad(gameObject);
	}

void Start () {
if(theCreditsScript != null)
	{
	Debug.LogError("MEGA ERROR!!! CreditsScript has been created twice!!!");
	}
	
theCreditsScript = this;

SetVisibilityRecursively(gameObject, creditsVisible);
}

void LateUpdate () {

if(MainScript.CurrentMode == MainScript.Mode.Start)
	{
	if(Input.GetKeyDown(KeyCode.Escape))
		{
		CreditsVisible = !CreditsVisible;
		}
		
	}
	
if(CreditsVisible && (MainScript.TouchWaitOneFrame == false) && (MainScript.TouchCount() > 0))
	{
	CreditsVisible = false;
	}
else
	{
	}

PlayerScript.PausedCredits = CreditsVisible;
}

private static CreditsScript theCreditsScript = null;
}
