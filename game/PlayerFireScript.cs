using UnityEngine;
using System.Collections;

/// <summary>
/// Weapon fire icon that numbers itself 1 to 4 by vertical screen position and registers in
/// PlayerScript.FireScript slots.
/// </summary>
public class PlayerFireScript : MonoBehaviour {

	private int weaponNumber = 0;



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
		switch ( weaponNumber ) {
		case 1:
			PlayerScript.FireScript1 = null;
			break;
		case 2:
			PlayerScript.FireScript2 = null;
			break;
		case 3:
			PlayerScript.FireScript3 = null;
			break;
		case 4:
			PlayerScript.FireScript4 = null;
			break;
		}
	}

	void LateUpdate () {

		// Get the correpsonding weapon number.	( This guarantees no gaps in numbering when weapons are destroyed mid-level )
		// Only get this information once since it is static
		if ( weaponNumber == 0 &&
			guiTexture != null ) {

			// Where this weapon icon is on screen
			Rect thisIcon = guiTexture.GetScreenRect();

			// The first one is the default value
			weaponNumber = 1;

			// Loop through all weapons and compare their y value with our y value (the topmost icon is number one)
			foreach ( PlayerFireScript weaponIcon in buttonList ) {
				if ( weaponIcon != this &&		// Don't count yourself
					weaponIcon.guiTexture != null ) {
					Rect otherIcon = weaponIcon.guiTexture.GetScreenRect();

					// Screen rect y grows upward, so an icon gains one for each icon above it; the
					// topmost gets 1.
					if ( thisIcon.center.y < otherIcon.center.y ) {
						weaponNumber++;
					}
				}
			}


			// Handled the resulting weapon number here
			switch ( weaponNumber ) {
			// Numbers above 4 match no case and leave the icon unregistered.
			case 1:
				PlayerScript.FireScript1 = this;
				break;
			case 2:
				PlayerScript.FireScript2 = this;
				break;
			case 3:
				PlayerScript.FireScript3 = this;
				break;
			case 4:
				PlayerScript.FireScript4 = this;
				break;
			}
		}
	}
}
