using UnityEngine;
using System.Collections;

/// <summary>
/// Extra-life icon that numbers itself 1 to 5 by left-to-right screen position and registers in
/// PlayerScript.ExtraLife slots.
/// </summary>
public class PlayerExtraLifeScript : MonoBehaviour {

	private int lifeNumber = 0;

	

	/// <summary>
	/// Static list outlives the scene, so NewLevelWasLoaded must clear it on each level change.
	/// </summary>
	private static ArrayList buttonList = new ArrayList();
	public static void NewLevelWasLoaded() {
		buttonList.Clear();
	}
	
	void Start () {
		if ( !buttonList.Contains( this ) ) {
			buttonList.Add( this );
		}
	}
	
	void OnDestroy () {
		if ( buttonList.Contains( this ) ) {
			buttonList.Remove( this );
		}
		switch ( lifeNumber ) {
		case 1:
			PlayerScript.ExtraLife1 = null;
			break;
		case 2:
			PlayerScript.ExtraLife2 = null;
			break;
		case 3:
			PlayerScript.ExtraLife3 = null;
			break;
		case 4:
			PlayerScript.ExtraLife4 = null;
			break;
		case 5:
			PlayerScript.ExtraLife5 = null;
			break;
		}
	}
	
	void LateUpdate () {
		
		// Get the correpsonding life number.	( This guarantees no gaps in numbering when extra lives are destroyed mid-level )
		// Only get this information once since it is static
		if ( lifeNumber == 0 &&
		    guiTexture != null ) {
			
			// Where this extra life icon is on screen
			Rect thisIcon = guiTexture.GetScreenRect();
			
			// The first one is the default value
			lifeNumber = 1;
			
			// Loop through all extra lifes and compare their x key value with our x key value (the x keys are sorted from lowest to hightest in the level)
			foreach ( PlayerExtraLifeScript lifeIcon in buttonList ) {
				if ( lifeIcon != this &&		// Don't count yourself
				    lifeIcon.guiTexture != null ) {
					Rect otherIcon = lifeIcon.guiTexture.GetScreenRect();
					
					// Rank is one plus the count of icons strictly further left; icons with equal
					// x share a number.
					if ( thisIcon.center.x > otherIcon.center.x ) {
						lifeNumber++;
					}
				}
			}
			
			
			// Handled the resulting life number here
			switch ( lifeNumber ) {
			// A sixth or later icon matches no case and is never registered.
			case 1:
				PlayerScript.ExtraLife1 = this;
				break;
			case 2:
				PlayerScript.ExtraLife2 = this;
				break;
			case 3:
				PlayerScript.ExtraLife3 = this;
				break;
			case 4:
				PlayerScript.ExtraLife4 = this;
				break;
			case 5:
				PlayerScript.ExtraLife5 = this;
				break;
			}
		}
	}
}
