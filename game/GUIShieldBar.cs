/*
 * Shrinks a GUITexture bar to the player's shield fraction. The width it had at Start counts as
 * full, and it is multiplied by the resolution scale when a GUIAutoResolution is present.
 */
using UnityEngine;

public class GUIShieldBar : MonoBehaviour
{
	private float startingWidth;
	private GUIAutoResolution autoResolutionScript;
	void Start ()
	{
		if (guiTexture != null)
		{
			startingWidth = guiTexture.pixelInset.width;
		}
		else
		{
			Debug.LogError("GUIShieldBar script " + name + " attached to a node which does not have a GUITexture");
		}
		autoResolutionScript = gameObject.GetComponent(typeof(GUIAutoResolution)) as GUIAutoResolution;
	}
	
	void Update()
	{
		// Leaves the bar unchanged while there is no player script.
		if (guiTexture != null && PlayerScript.PlayerObjectScript != null)
		{
			float fraction = PlayerScript.PlayerObjectScript.ShieldFraction;
			Rect rect = guiTexture.pixelInset;
			rect.width = startingWidth * fraction * (autoResolutionScript != null ? autoResolutionScript.CurrentScale : 1);
			guiTexture.pixelInset = rect;
		}
	}
}
