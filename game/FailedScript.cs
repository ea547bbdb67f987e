/*
 * Shows or hides a persistent failed-level screen from a static flag, enabling or disabling
 * renderers, GUIText and GUITexture on the object and all its children. Showing it pauses the
 * player at once, and Update copies the flag to PlayerScript.PausedFail every frame, which is what
 * clears the pause after the screen hides.
 */
using UnityEngine;

public class FailedScript : MonoBehaviour {

private static bool failedVisible = false;



public static FailedScript TheFailedScript
	{
	get {return(theFailedScript);}
	}

public static bool FailedVisible
	{
	set {
		if(failedVisible != value)
			{
			failedVisible = value;
			if(theFailedScript != null)
				{
				SetVisibilityRecursively(theFailedScript.gameObject, failedVisible);
				MainScript.TouchWaitForRelease();
				if(failedVisible == true)
					{
					PlayerScript.PausedFail = failedVisible;
					}
				}
			}
		}
	get {return(failedVisible);}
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
if(theFailedScript != null)
	{
	Debug.LogError("MEGA ERROR!!! FailedScript has been created twice!!!");
	}
	
// A second instance logs an error but still becomes the stored one, and the next line applies any
// flag set before it existed.
theFailedScript = this;

SetVisibilityRecursively(gameObject, failedVisible);
}

void Update () {
	PlayerScript.PausedFail = FailedVisible;
}

private static FailedScript theFailedScript = null;
}
