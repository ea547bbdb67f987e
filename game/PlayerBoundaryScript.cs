/*
 * Turns invisible collider objects into player boundaries. Each one moves to the Player Boundary
 * layer, hides its renderer and, according to its cameraBoundary kind, writes one edge of its
 * collider bounds into shared static fields along with a matching Set flag. The first Start to run
 * also sets the collision rules so that the boundary layer collides only with the Player and Alien
 * Tech Ship layers. A stored float means something only once its Set flag is true; until then it
 * holds 0.
 */
using UnityEngine;

public class PlayerBoundaryScript : MonoBehaviour {

	public enum CameraBoundary {
		None,
		GroundLevel,
		AboveGroundTop,		AboveGroundBottom,	AboveGroundLeft,	AboveGroundRight,
		BelowGroundTop,		BelowGroundBottom,	BelowGroundLeft,	BelowGroundRight,

		NumberOfTypes
	}
	public CameraBoundary cameraBoundary = CameraBoundary.None;



	/// <summary>
	/// A value of -1 marks the layers as not yet looked up. Because these are static, the lookup
	/// and the collision setup run only once, in whichever Start runs first.
	/// </summary>
	static int playerBoundaryLayer = -1;
	static int playerLayer = -1;
	static int alienTechShipLayer = -1;
	void Start () {
		if ( playerBoundaryLayer == -1 ) {
			playerBoundaryLayer = LayerMask.NameToLayer( "Player Boundary" );
			playerLayer = LayerMask.NameToLayer( "Player" );
			alienTechShipLayer = LayerMask.NameToLayer( "Alien Tech Ship" );
			// Layers 0 to 31 cover every Unity layer, so each layer's pairing with the boundary
			// layer is set explicitly.
			for ( int layer = 0; layer <= 31; ++layer ) {
				if ( layer == playerLayer || layer == alienTechShipLayer ) {
					Physics.IgnoreLayerCollision( playerBoundaryLayer, layer, false );
				} else {
					Physics.IgnoreLayerCollision( playerBoundaryLayer, layer, true );
				}
			}
		}
		gameObject.layer = playerBoundaryLayer;

		if ( renderer != null ) {
			renderer.enabled = false;
		}

		if ( collider != null ) {
            // Each kind stores the collider face that points toward the play area. A top boundary
            // stores min.y, a bottom boundary max.y, a left boundary max.x and a right boundary
            // min.x. For example, a top box spanning y 10 to 12 gives AboveGroundTop = 10.
            switch ( cameraBoundary ) {
			// Ground level keeps both faces and becomes a trigger, so it reports contacts without
			// physically blocking anything.
			case CameraBoundary.GroundLevel:
				GroundLevelSet = true;
				GroundLevelTop = collider.bounds.max.y;
				GroundLevelBottom = collider.bounds.min.y;
				collider.isTrigger = true;
				break;

			case CameraBoundary.AboveGroundTop:
				AboveGroundTopSet = true;
				AboveGroundTop = collider.bounds.min.y;
				break;
			case CameraBoundary.AboveGroundBottom:
				AboveGroundBottomSet = true;
				AboveGroundBottom = collider.bounds.max.y;
				break;
			case CameraBoundary.AboveGroundLeft:
				AboveGroundLeftSet = true;
				AboveGroundLeft = collider.bounds.max.x;
				break;
			case CameraBoundary.AboveGroundRight:
				AboveGroundRightSet = true;
				AboveGroundRight = collider.bounds.min.x;
				break;

			case CameraBoundary.BelowGroundTop:
				BelowGroundTopSet = true;
				BelowGroundTop = collider.bounds.min.y;
				break;
			case CameraBoundary.BelowGroundBottom:
				BelowGroundBottomSet = true;
				BelowGroundBottom = collider.bounds.max.y;
				break;
			case CameraBoundary.BelowGroundLeft:
				BelowGroundLeftSet = true;
				BelowGroundLeft = collider.bounds.max.x;
				break;
			case CameraBoundary.BelowGroundRight:
				BelowGroundRightSet = true;
				BelowGroundRight = collider.bounds.min.x;
				break;

			}
		} else {
            Debug.LogError( "PlayerBoundary " + gameObject.name + " has no (box) collider on it!" );
		}
	}





	/// <summary>
	/// These fields are shared by all boundaries, so if two objects have the same kind, the one
	/// whose Start runs last wins.
	/// </summary>
	public static bool GroundLevelSet = false;
	public static float GroundLevelTop;
	public static float GroundLevelBottom;

	public static bool AboveGroundTopSet = false;
	public static float AboveGroundTop;

	public static bool AboveGroundBottomSet = false;
	public static float AboveGroundBottom;

	public static bool AboveGroundLeftSet = false;
	public static float AboveGroundLeft;

	public static bool AboveGroundRightSet = false;
	public static float AboveGroundRight;

	public static bool BelowGroundTopSet = false;
	public static float BelowGroundTop;

	public static bool BelowGroundBottomSet = false;
	public static float BelowGroundBottom;

	public static bool BelowGroundLeftSet = false;
	public static float BelowGroundLeft;

	public static bool BelowGroundRightSet = false;
	public static float BelowGroundRight;











	void Update () {
	
	}
}
