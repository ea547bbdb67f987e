/*
 * Registers a GUITexture power icon with PlayerScript: Start stores this component in the
 * PlayerScript static slot that matches powerType, and OnDestroy clears that slot. A powerType of
 * none registers nothing. A missing GUITexture is only logged as an error, and registration still
 * goes ahead.
 */
using UnityEngine;

public class PlayerPowerScript : MonoBehaviour {

	public enum PowerType {
		none,
		bullet,
		bounce,
		bullet2,
		bounce2,
		bullet3,
		bounce3,
	}
	public PowerType powerType = PowerType.none;



	void Start () {

		if ( guiTexture == null ) {
            Debug.LogError( "PlayerPowerScript " + gameObject.name + " is not attached to a GUITexture" );
		}

		
		switch ( powerType ) {
		case PowerType.bullet:
			PlayerScript.PowerBulletScript = this;
			break;
		case PowerType.bounce:
			PlayerScript.PowerBounceScript = this;
			break;
		case PowerType.bullet2:
			PlayerScript.PowerBulletScript2 = this;
			break;
		case PowerType.bounce2:
			PlayerScript.PowerBounceScript2 = this;
			break;
		case PowerType.bullet3:
			PlayerScript.PowerBulletScript3 = this;
			break;
		case PowerType.bounce3:
			PlayerScript.PowerBounceScript3 = this;
			break;
		}
	}

	/// <summary>
	/// The matching slot is set to null even if another icon of the same type has since taken it.
	/// </summary>
	void OnDestroy () {
		switch ( powerType ) {
		case PowerType.bullet:
			PlayerScript.PowerBulletScript = null;
			break;
		case PowerType.bounce:
			PlayerScript.PowerBounceScript = null;
			break;
		case PowerType.bullet2:
			PlayerScript.PowerBulletScript2 = null;
			break;
		case PowerType.bounce2:
			PlayerScript.PowerBounceScript2 = null;
			break;
		case PowerType.bullet3:
			PlayerScript.PowerBulletScript3 = null;
			break;
		case PowerType.bounce3:
			PlayerScript.PowerBounceScript3 = null;
			break;
		}
	}

	void Update () {
	
	}
}
