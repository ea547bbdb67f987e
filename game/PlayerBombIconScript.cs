using UnityEngine;
using System.Collections;

/// <summary>
/// Bomb icon that takes a slot number from its left-to-right screen position and registers itself
/// in the matching PlayerScript.BombIcon field.
/// </summary>
public class PlayerBombIconScript : MonoBehaviour {

	private int bombNumber = 0;



	/// <summary>
	/// Static, so it outlives the scene; NewLevelWasLoaded must clear it or destroyed icons from
	/// the last level would still be counted.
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
		// Releases only the slot this icon claimed; bombNumber stays 0 until LateUpdate runs, so
		// an icon destroyed before that clears nothing.
		switch ( bombNumber ) {
		case 1:
			PlayerScript.BombIcon1 = null;
			break;
		case 2:
			PlayerScript.BombIcon2 = null;
			break;
		case 3:
			PlayerScript.BombIcon3 = null;
			break;
		case 4:
			PlayerScript.BombIcon4 = null;
			break;
		case 5:
			PlayerScript.BombIcon5 = null;
			break;
		case 6:
			PlayerScript.BombIcon6 = null;
			break;
		case 7:
			PlayerScript.BombIcon7 = null;
			break;
		case 8:
			PlayerScript.BombIcon8 = null;
			break;
		case 9:
			PlayerScript.BombIcon9 = null;
			break;
		}
	}

	void LateUpdate () {

		// Get the correpsonding weapon number.	( This guarantees no gaps in numbering when bombs are destroyed mid-level )
		// Only get this information once since it is static
		if ( bombNumber == 0 &&
			guiTexture != null ) {

			// Where this bomb icon is on screen
			Rect thisIcon = guiTexture.GetScreenRect();

			// The first one is the default value
			bombNumber = 1;

			// Loop through all bombs and compare their x key value with our x key value (the x keys are sorted from lowest to hightest in the level)
			foreach ( PlayerBombIconScript bombIcon in buttonList ) {
				// Icons that have not run Start yet are not in the list, so the first LateUpdate
				// after all Starts decides the order.
				if ( bombIcon != this &&		// Don't count yourself
					bombIcon.guiTexture != null ) {
					Rect otherIcon = bombIcon.guiTexture.GetScreenRect();

					// Rank is one plus the count of icons strictly further left; two icons with
					// the same center x get the same number and the later one overwrites the slot.
					if ( thisIcon.center.x > otherIcon.center.x ) {
						bombNumber++;
					}
				}
			}


			// Handled the resulting weapon number here
			switch ( bombNumber ) {
			// Numbers above 9 match no case and the icon stays unregistered.
			case 1:
				PlayerScript.BombIcon1 = this;
				break;
			case 2:
				PlayerScript.BombIcon2 = this;
				break;
			case 3:
				PlayerScript.BombIcon3 = this;
				break;
			case 4:
				PlayerScript.BombIcon4 = this;
				break;
			case 5:
				PlayerScript.BombIcon5 = this;
				break;
			case 6:
				PlayerScript.BombIcon6 = this;
				break;
			case 7:
				PlayerScript.BombIcon7 = this;
				break;
			case 8:
				PlayerScript.BombIcon8 = this;
				break;
			case 9:
				PlayerScript.BombIcon9 = this;
				break;
			}
		}
	}
}
