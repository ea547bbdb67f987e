using UnityEngine;
using System.Collections;

public class PlayerScript : MonoBehaviour {
	public int numberOfExtraLives = 5;		// extra lives
	public int numberOfBombs = 9;			// number of bombs
	public int scoreToGainLife = 500000;	// score to gain life
	public int scoreToGainBomb = 100000;	// score to gain bomb
	
	public float thrust = 1f;				// thrust force added in forward direction
	public float shieldDrainTimeSeconds = 3f;
	public float shieldChargeTimeSeconds = 15f;	// time to charge shield from 0 to 100%
	public float shieldChargeDelaySeconds = 0.5f;	// time to wait between releasing the shield and starting to recharge
	
	private const float warpInScaleMin = 0.01f;
	public float warpInSFXVolume = 1f;		// volume that the SFX plays back at
	private float warpInScale = 1f;			// scale of the object when warping in, in the range 0.01 to 1.0
	public float warpInScaleTimeSeconds = 1f;	// duration in seconds to grow from 0.01 to 1.0
	private Vector3 warpScaleDefault = Vector3.one;

	private const float thrusterMinScale = 0.4f;		// thruster particle effect local velocity and min/max energy and size are scaled down as the when thrust is reduced by user. these values are the smallest allowed, out of 1.0 (when thrusting to 100%)
	public float spawnInvulnerableTimeSeconds = 1f;	// time at spawn that the ship can't be damaged (set to 0.0 to disable)
	
	public float warpOutSFXVolume = 1f;		// volume that the SFX plays back at
	public float powerUpSFXVolume = 1f;		// volume that the SFX plays back at

	private Vector3 rigidbodyThrust = Vector3.zero;	// force added to rigidbody at next FixedUpdate()
	private bool aboveGround = true;		// true when ship is above ground level, set to false when crossing the line going down, true when crossing the line going up. when no zone, above=bottom, below=top
	
	// camera shift away from the ship to keep the view inside the boundaries
	private float cameraXOffset = 0f;
	/// <summary>
	/// The blend flags and last boundaries persist between frames to detect a change of clamping
	/// boundary.
	/// </summary>
	private bool cameraXBlend = false;
	private PlayerBoundaryScript.CameraBoundary cameraXBoundary = PlayerBoundaryScript.CameraBoundary.None;
	private float cameraYOffset = 0f;
	private bool cameraYBlend = false;
	private PlayerBoundaryScript.CameraBoundary cameraYBoundary = PlayerBoundaryScript.CameraBoundary.None;
	private const float cameraBlendDoneDistance = 0.01f;	// a blend ends once the offset is this close to its aim
	
	/// <summary>
	/// This is the most simultaneous drags that can be tracked. Beyond it new drags are ignored.
	/// </summary>
	private const int maxDrag = 20;			// how many active drag to watch for
	public struct DragData {
		public bool hasData;		// true when this slot is active, contains valid data
		public int touchId;			// unique identifier of the touch where dragging began
		public DragButton first;	// first button that started the drag
		public DragButton last;		// last button the drag was over
		public bool released;		// true when the drag finished, false when first created or last updated
	}
	private DragData[] dragData = new DragData[maxDrag];	// drags that are active
	
	public enum WeaponType {
		none=0,
		bullet=1,
		bounce=2,
		missile=3,
		beam=4,
		bulletBomb=5,
		bounceBomb=6,
		missileBomb=7,
		beamBomb=8,
		
		/// <summary>
		/// Used as the array size for per-type levels and fractions. New weapon types must go
		/// before it.
		/// </summary>
		NumberOfTypes=9,	// always last element
	};
	
	public enum WeaponLevel {
		one=0,
		two=1,
		three=2,
	};
	
	/// <summary>
	/// These are static, so slot contents and levels outlive the player object and carry over to a
	/// respawned ship. OnLevelWasLoaded and Start reset or fill them.
	/// </summary>
	private static WeaponSlot weaponSlot1 = new WeaponSlot(1, WeaponType.none, WeaponLevel.one);
	private static WeaponSlot weaponSlot2 = new WeaponSlot(2, WeaponType.none, WeaponLevel.one);
	private static WeaponSlot weaponSlot3 = new WeaponSlot(3, WeaponType.none, WeaponLevel.one);
	private static WeaponSlot weaponSlot4 = new WeaponSlot(4, WeaponType.none, WeaponLevel.one);
	
	// current level for each weapon type
	private static WeaponLevel[] weaponLevel = new WeaponLevel[(int)WeaponType.NumberOfTypes];
	/// <summary>
	/// Indexed by WeaponType cast to int; NumberOfTypes sizes both arrays, so it must stay the last
	/// enum value.
	/// </summary>
	private static float[] weaponPowerUpFraction = new float[(int)WeaponType.NumberOfTypes];
	
	public float ShieldFraction { get { return shieldFraction; } }
	/// <summary>
	/// The shield counts as up only while active and not drained.
	/// </summary>
	public bool ShieldIsUp { get { return shieldActive && ShieldFraction > 0f; } }
	public bool WarpInActive { get { return warpInScale < 1f; } }
	/// <summary>
	/// This reads spawnTime, which Start and each respawn set to 0.
	/// </summary>
	public bool IsInvulnerable { get { return spawnTime < spawnInvulnerableTimeSeconds; } }	// true when ship has just spawned, and the time elapsed is less than the delay before the ship can take damage

	// add a fraction to the given power up weapon (between 0.0 and 1.0, 1.0 means upgrade the gun)
	public static void PowerUp(PowerUpScript.PowerUpType powerUpType, float fraction) {
		WeaponType weaponType = WeaponType.none;
		switch (powerUpType) {
		case PowerUpScript.PowerUpType.none: break;
		case PowerUpScript.PowerUpType.bullet: weaponType = WeaponType.bullet; break;
		case PowerUpScript.PowerUpType.bounce: weaponType = WeaponType.bounce; break;
		case PowerUpScript.PowerUpType.missile: weaponType = WeaponType.missile; break;
		case PowerUpScript.PowerUpType.beam: weaponType = WeaponType.beam; break;
		}
		if (weaponType == WeaponType.none)
			return;
		// Fractions add up across pickups and are capped at 1. With 0.4 then 0.7, the total clamps
		// to 1, the level goes up and the fraction resets to 0.
		weaponPowerUpFraction[(int)weaponType] += fraction;
		if (weaponPowerUpFraction[(int)weaponType] >= 1f) {
			weaponPowerUpFraction[(int)weaponType] = 1f;
			// At level three ApplyPowerUp does nothing, so the fraction stays at 1 rather than
			// resetting.
			ApplyPowerUp(weaponType);
		}
	}
	
	// returns true if the power up needs doing
	private static bool CanPowerUp(WeaponType weaponType) {
		if (weaponType != WeaponType.none && weaponPowerUpFraction[(int)weaponType] >= 1f && weaponLevel[(int)weaponType] < WeaponLevel.three)
			return true;
		return false;
	}
	
	// perform the power up
	private static void ApplyPowerUp(WeaponType weaponType) {
		// Repeats the CanPowerUp test so a direct call cannot go past level three or apply a
		// partial fraction.
		if (weaponType != WeaponType.none && weaponPowerUpFraction[(int)weaponType] >= 1f && weaponLevel[(int)weaponType] < WeaponLevel.three) {
			weaponLevel[(int)weaponType]++;
			weaponPowerUpFraction[(int)weaponType] = 0f;
			
			if (PlayerObjectScript.powerUpSFX != null)
				AudioSource.PlayClipAtPoint(PlayerObjectScript.powerUpSFX, PlayerObject.transform.position, PlayerObjectScript.powerUpSFXVolume);
		}
	}
	
	// returns the fraction of power up for the given type, if it is not available then 0.0 is returned
	public static float GetPowerUpFraction(PowerUpScript.PowerUpType powerUpType) {
		WeaponType weaponType = WeaponType.none;
		switch (powerUpType) {
		case PowerUpScript.PowerUpType.none: break;
		case PowerUpScript.PowerUpType.bullet: weaponType = WeaponType.bullet; break;
		case PowerUpScript.PowerUpType.bounce: weaponType = WeaponType.bounce; break;
		case PowerUpScript.PowerUpType.missile: weaponType = WeaponType.missile; break;
		case PowerUpScript.PowerUpType.beam: weaponType = WeaponType.beam; break;
		}
		// An unmapped type reads index 0 (none). PowerUp never writes that index, so it stays at
		// the reset value of 0.
		return weaponPowerUpFraction[(int)weaponType];
	}
	
	// returns the level of power up for the given type, if it is not available then 0 is returned
	public static WeaponLevel GetPowerUpLevel(PowerUpScript.PowerUpType powerUpType) {
		WeaponType weaponType = WeaponType.none;
		switch (powerUpType) {
		case PowerUpScript.PowerUpType.none: break;
		case PowerUpScript.PowerUpType.bullet: weaponType = WeaponType.bullet; break;
		case PowerUpScript.PowerUpType.bounce: weaponType = WeaponType.bounce; break;
		case PowerUpScript.PowerUpType.missile: weaponType = WeaponType.missile; break;
		case PowerUpScript.PowerUpType.beam: weaponType = WeaponType.beam; break;
		}
		// An unmapped type reads index 0, which stays at level one.
		return weaponLevel[(int)weaponType];
	}
	
	public struct WeaponSlot {
		public int index;
		public WeaponType weaponType;		// weapon type in this slot, none when empty
		public System.Collections.ArrayList bulletList;	// list of the bullets created by this bullet prefab. this is used to enforce the 'max bullets at once' value in the player bullet script
		public WeaponType iconType;			// the value of _weaponType for the existing icon object
		public WeaponLevel iconLevel;		// the value of _weaponLevel for the existing icon object
		public GameObject icon;				// the object that is on screen, in the fire button. (this is shared between weapon types)
		
		public WeaponSlot(int index, WeaponType weaponType, WeaponLevel weaponLevel) {
			this.index = index;
			this.weaponType = weaponType;
			bulletList = new System.Collections.ArrayList ();
			iconType = WeaponType.none;
			iconLevel = WeaponLevel.one;
			icon = null;
		}
		
		/// <summary>
		/// The bullet list object is reused when present. The icon reference is only dropped here,
		/// not destroyed, since scene objects from the previous level are already gone.
		/// </summary>
		public void OnLevelWasLoaded() {
			if (bulletList == null)
				bulletList = new System.Collections.ArrayList ();
			else
				bulletList.Clear ();
			iconType = WeaponType.none;
			iconLevel = WeaponLevel.one;
			icon = null;
		}
		
		/// <summary>
		/// A type counts as a bomb by enum value, not by its prefab.
		/// </summary>
		public bool IsBomb() {
			switch (weaponType) {
			case WeaponType.none: return false;
			case WeaponType.bullet: return false;
			case WeaponType.bounce: return false;
			case WeaponType.missile: return false;
			case WeaponType.beam: return false;
			case WeaponType.bulletBomb: return true;
			case WeaponType.bounceBomb: return true;
			case WeaponType.missileBomb: return true;
			case WeaponType.beamBomb: return true;
			default: return false;
			}
		}
		
		public bool IsEmpty() {
			return weaponType == WeaponType.none;
		}
	};
	
	public GameObject warpInEffect = null;		// to spawn when player arrives
	public AudioClip warpInSFX = null;			// to play when player arrives, can be null

	private float spawnTime = 0f;				// time elapsed since spawn

	public GameObject warpOutEffect = null;		// to spawn when player dies
	public AudioClip warpOutSFX = null;			// to play when player dies, can be null
	
	// weapon bullets
	public GameObject weaponBullet1 = null;		// prefab for bullets of strength 1
	public GameObject weaponBullet2 = null;		// prefab for bullets of strength 2
	public GameObject weaponBullet3 = null;		// prefab for bullets of strength 3
	
	public GameObject weaponBounce1 = null;		// prefab for bounce bullets of strength 1
	public GameObject weaponBounce2 = null;		// prefab for bounce bullets of strength 2
	public GameObject weaponBounce3 = null;		// prefab for bounce bullets of strength 3
	
	public GameObject weaponMissile1 = null;	// prefab for missile bullets of strength 1
	public GameObject weaponMissile2 = null;	// prefab for missile bullets of strength 2
	public GameObject weaponMissile3 = null;	// prefab for missile bullets of strength 3
	
	public GameObject weaponBeam1 = null;		// prefab for beam bullets of strength 1
	public GameObject weaponBeam2 = null;		// prefab for beam bullets of strength 2
	public GameObject weaponBeam3 = null;		// prefab for beam bullets of strength 3
	
	public GameObject weaponBulletBomb = null;	// prefab for bullet bomb
	public GameObject weaponBounceBomb = null;	// prefab for bounce bomb
	public GameObject weaponMissileBomb = null;	// prefab for missile bomb
	public GameObject weaponBeamBomb = null;	// prefab for beam bomb
	
	// -- weapon slots
	
	// swap the weapon types and bullet lists of two slots, the icons are refreshed later
	private void WeaponSwapSlots(ref WeaponSlot slotA, ref WeaponSlot slotB) {
		WeaponType weaponType = WeaponType.none;
		System.Collections.ArrayList bulletList = null;
		weaponType = slotA.weaponType;
		bulletList = slotA.bulletList;
		slotA.weaponType = slotB.weaponType;
		slotA.bulletList = slotB.bulletList;
		slotB.weaponType = weaponType;
		slotB.bulletList = bulletList;
	}
	
	// put a bomb type into the given slot, moving the current bomb (or an empty slot) into it first
	private void WeaponSetBombSlot(ref WeaponSlot slot, WeaponType bombType) {
		if (weaponSlot1.IsBomb ())
			WeaponSwapSlots (ref weaponSlot1, ref slot);
		else if (weaponSlot2.IsBomb ())
			WeaponSwapSlots (ref weaponSlot2, ref slot);
		else if (weaponSlot3.IsBomb ())
			WeaponSwapSlots (ref weaponSlot3, ref slot);
		else if (weaponSlot4.IsBomb ())
			WeaponSwapSlots (ref weaponSlot4, ref slot);
		else if (weaponSlot1.IsEmpty ())
			WeaponSwapSlots (ref weaponSlot1, ref slot);
		else if (weaponSlot2.IsEmpty ())
			WeaponSwapSlots (ref weaponSlot2, ref slot);
		else if (weaponSlot3.IsEmpty ())
			WeaponSwapSlots (ref weaponSlot3, ref slot);
		else if (weaponSlot4.IsEmpty ())
			WeaponSwapSlots (ref weaponSlot4, ref slot);
		// The bullet list is cleared because the counted bullets belonged to the type that was
		// just moved out.
		slot.weaponType = bombType;
		if (slot.bulletList == null)
			slot.bulletList = new System.Collections.ArrayList ();
		else
			slot.bulletList.Clear ();
	}
	
	// put a weapon type into the given slot. bullet and bounce share one slot, so the other is removed. the slot's old weapon moves to an empty slot if there is one
	private void WeaponSetWeaponSlot(ref WeaponSlot slot, WeaponType weaponType) {
		// Re-selecting the weapon a slot already holds is a no-op and keeps its bullet list.
		if (slot.weaponType == weaponType)
			return;
		// Bullet and bounce are kept exclusive: the first slot holding either is cleared before
		// the new one is placed.
		if (weaponType == WeaponType.bullet || weaponType == WeaponType.bounce) {
			if (weaponSlot1.weaponType == WeaponType.bullet || weaponSlot1.weaponType == WeaponType.bounce)
				weaponSlot1.weaponType = WeaponType.none;
			else if (weaponSlot2.weaponType == WeaponType.bullet || weaponSlot2.weaponType == WeaponType.bounce)
				weaponSlot2.weaponType = WeaponType.none;
			else if (weaponSlot3.weaponType == WeaponType.bullet || weaponSlot3.weaponType == WeaponType.bounce)
				weaponSlot3.weaponType = WeaponType.none;
			else if (weaponSlot4.weaponType == WeaponType.bullet || weaponSlot4.weaponType == WeaponType.bounce)
				weaponSlot4.weaponType = WeaponType.none;
		}
		// The displaced weapon goes to the first empty slot searched from slot 4 down. If none is
		// empty it is dropped.
		if (slot.weaponType != WeaponType.none) {
			if (weaponSlot4.IsEmpty ())
				WeaponSwapSlots (ref weaponSlot4, ref slot);
			else if (weaponSlot3.IsEmpty ())
				WeaponSwapSlots (ref weaponSlot3, ref slot);
			else if (weaponSlot2.IsEmpty ())
				WeaponSwapSlots (ref weaponSlot2, ref slot);
			else if (weaponSlot1.IsEmpty ())
				WeaponSwapSlots (ref weaponSlot1, ref slot);
			else
				slot.weaponType = WeaponType.none;
		}
		slot.weaponType = weaponType;
		if (slot.bulletList == null)
			slot.bulletList = new System.Collections.ArrayList ();
		else
			slot.bulletList.Clear ();
	}
	
	// returns the bullet prefab for the slot's weapon type at its current level, or null
	private GameObject WeaponToBullet(ref WeaponSlot slot) {
		switch (slot.weaponType) {
		case WeaponType.bullet:
			// Each level falls back to the next lower prefab when the higher one is unassigned.
			// Level one is returned even if null, and the caller treats null as no weapon.
			if (weaponLevel[(int)slot.weaponType] >= WeaponLevel.three && weaponBullet3 != null)
				return weaponBullet3;
			if (weaponLevel[(int)slot.weaponType] >= WeaponLevel.two && weaponBullet2 != null)
				return weaponBullet2;
			return weaponBullet1;
		case WeaponType.bounce:
			if (weaponLevel[(int)slot.weaponType] >= WeaponLevel.three && weaponBounce3 != null)
				return weaponBounce3;
			if (weaponLevel[(int)slot.weaponType] >= WeaponLevel.two && weaponBounce2 != null)
				return weaponBounce2;
			return weaponBounce1;
		case WeaponType.missile:
			if (weaponLevel[(int)slot.weaponType] >= WeaponLevel.three && weaponMissile3 != null)
				return weaponMissile3;
			if (weaponLevel[(int)slot.weaponType] >= WeaponLevel.two && weaponMissile2 != null)
				return weaponMissile2;
			return weaponMissile1;
		case WeaponType.beam:
			if (weaponLevel[(int)slot.weaponType] >= WeaponLevel.three && weaponBeam3 != null)
				return weaponBeam3;
			if (weaponLevel[(int)slot.weaponType] >= WeaponLevel.two && weaponBeam2 != null)
				return weaponBeam2;
			return weaponBeam1;
		case WeaponType.bulletBomb: return weaponBulletBomb;
		case WeaponType.bounceBomb: return weaponBounceBomb;
		case WeaponType.missileBomb: return weaponMissileBomb;
		case WeaponType.beamBomb: return weaponBeamBomb;
		default: return null;
		}
	}
	
	// returns the slot number (1 to 4) holding the weapon type, or 0 when none does
	private int WeaponTypeToSlot(WeaponType weaponType) {
		if (weaponSlot1.weaponType == weaponType)
			return 1;
		if (weaponSlot2.weaponType == weaponType)
			return 2;
		if (weaponSlot3.weaponType == weaponType)
			return 3;
		if (weaponSlot4.weaponType == weaponType)
			return 4;
		return 0;
	}
	
	// if the weapon type isn't in any slot, put it in the first empty slot, starting from slot 4
	private void CheckWeaponTypeAssigned(WeaponType weaponType) {
		if (WeaponTypeToSlot (weaponType) != 0)
			return;
		// Slots are filled from 4 down to 1. If all four are full the type is not assigned.
		if (weaponSlot4.weaponType == WeaponType.none) {
			weaponSlot4.weaponType = weaponType;
			if (weaponSlot4.bulletList == null)
				weaponSlot4.bulletList = new System.Collections.ArrayList ();
			else
				weaponSlot4.bulletList.Clear ();
			return;
		}
		if (weaponSlot3.weaponType == WeaponType.none) {
			weaponSlot3.weaponType = weaponType;
			if (weaponSlot3.bulletList == null)
				weaponSlot3.bulletList = new System.Collections.ArrayList ();
			else
				weaponSlot3.bulletList.Clear ();
			return;
		}
		if (weaponSlot2.weaponType == WeaponType.none) {
			weaponSlot2.weaponType = weaponType;
			if (weaponSlot2.bulletList == null)
				weaponSlot2.bulletList = new System.Collections.ArrayList ();
			else
				weaponSlot2.bulletList.Clear ();
			return;
		}
		if (weaponSlot1.weaponType == WeaponType.none) {
			weaponSlot1.weaponType = weaponType;
			if (weaponSlot1.bulletList == null)
				weaponSlot1.bulletList = new System.Collections.ArrayList ();
			else
				weaponSlot1.bulletList.Clear ();
			return;
		}
	}
	
	// empty the slot if its weapon type has no bullet prefab
	private void WeaponSlotCheckBulletExists(ref WeaponSlot slot) {
		if (slot.weaponType != WeaponType.none && WeaponToBullet (ref slot) == null)
			slot.weaponType = WeaponType.none;
	}
	
	private GameObject Bullet1 { get { return WeaponToBullet(ref weaponSlot1); } }
	private GameObject Bullet2 { get { return WeaponToBullet(ref weaponSlot2); } }
	private GameObject Bullet3 { get { return WeaponToBullet(ref weaponSlot3); } }
	private GameObject Bullet4 { get { return WeaponToBullet(ref weaponSlot4); } }

	public GameObject iconBullet = null;		// fire button bullet icon, level 1
	public GameObject iconBullet2 = null;		// fire button bullet icon, level 2
	public GameObject iconBullet3 = null;		// fire button bullet icon, level 3
	public GameObject iconBounce = null;		// fire button bounce icon, level 1
	public GameObject iconBounce2 = null;		// fire button bounce icon, level 2
	public GameObject iconBounce3 = null;		// fire button bounce icon, level 3
	public GameObject iconMissile = null;		// fire button missile icon, level 1
	public GameObject iconMissile2 = null;		// fire button missile icon, level 2
	public GameObject iconMissile3 = null;		// fire button missile icon, level 3
	public GameObject iconBeam = null;			// fire button beam icon, level 1
	public GameObject iconBeam2 = null;			// fire button beam icon, level 2
	public GameObject iconBeam3 = null;			// fire button beam icon, level 3
	public GameObject iconBulletBomb = null;	// fire button bullet bomb icon
	public GameObject iconBounceBomb = null;	// fire button bounce bomb icon
	public GameObject iconMissileBomb = null;	// fire button missile bomb icon
	public GameObject iconBeamBomb = null;		// fire button beam bomb icon
	
	public AudioClip powerUpSFX = null;			// to play when player picks up a power up item, can be null
	
	// replace the slot's icon when its weapon type or level has changed
	private void UpdateWeaponIcon(ref WeaponSlot slot, PlayerFireScript fireScript, Rect fireRect) {
		if (fireScript == null)
			return;
		// A weapon whose prefab is missing is emptied here too, so the button never shows an icon
		// it cannot fire.
		if (slot.weaponType != WeaponType.none && WeaponToBullet (ref slot) == null)
			slot.weaponType = WeaponType.none;
		// Comparing against the stored type and level means the icon is rebuilt only when either
		// changes, not every frame. An empty slot looks up level index 0.
		if (slot.weaponType != slot.iconType || weaponLevel[(int)slot.weaponType] != slot.iconLevel) {
			if (slot.icon != null) {
				// The old icon is destroyed before the new one is made, so only one icon object
				// exists per slot.
				Destroy (slot.icon);
				slot.icon = null;
			}
			GameObject iconPrefab = null;
			switch (slot.weaponType) {
			case WeaponType.bullet:
				if (weaponLevel[(int)slot.weaponType] == WeaponLevel.one)
					iconPrefab = iconBullet;
				else if (weaponLevel[(int)slot.weaponType] == WeaponLevel.two)
					iconPrefab = iconBullet2;
				else
					iconPrefab = iconBullet3;
				break;
			case WeaponType.bounce:
				if (weaponLevel[(int)slot.weaponType] == WeaponLevel.one)
					iconPrefab = iconBounce;
				else if (weaponLevel[(int)slot.weaponType] == WeaponLevel.two)
					iconPrefab = iconBounce2;
				else
					iconPrefab = iconBounce3;
				break;
			case WeaponType.missile:
				if (weaponLevel[(int)slot.weaponType] == WeaponLevel.one)
					iconPrefab = iconMissile;
				else if (weaponLevel[(int)slot.weaponType] == WeaponLevel.two)
					iconPrefab = iconMissile2;
				else
					iconPrefab = iconMissile3;
				break;
			case WeaponType.beam:
				if (weaponLevel[(int)slot.weaponType] == WeaponLevel.one)
					iconPrefab = iconBeam;
				else if (weaponLevel[(int)slot.weaponType] == WeaponLevel.two)
					iconPrefab = iconBeam2;
				else
					iconPrefab = iconBeam3;
				break;
			case WeaponType.bulletBomb: iconPrefab = iconBulletBomb; break;
			case WeaponType.bounceBomb: iconPrefab = iconBounceBomb; break;
			case WeaponType.missileBomb: iconPrefab = iconMissileBomb; break;
			case WeaponType.beamBomb: iconPrefab = iconBeamBomb; break;
			}
			if (iconPrefab != null) {
				slot.icon = Instantiate (iconPrefab) as GameObject;
				// The prefab's texture is disabled in Start, and the copy inherits that. It has to
				// be turned back on here.
				if (slot.icon != null && slot.icon.guiTexture != null)
					slot.icon.guiTexture.enabled = true;
				UpdateWeaponIconPosition (ref slot, fireRect);
			}
			slot.iconType = slot.weaponType;
			slot.iconLevel = weaponLevel[(int)slot.weaponType];
		}
	}
	
	// centre the slot's icon on its fire button
	private void UpdateWeaponIconPosition(ref WeaponSlot slot, Rect fireRect) {
		if (slot.icon != null && slot.icon.guiTexture != null) {
			Rect iconRect = slot.icon.guiTexture.GetScreenRect ();
			// GUITexture positions are in 0..1 viewport units, so the pixel centre is divided by
			// the screen size. The half-size offset centres the icon's corner-anchored rect on the
			// button.
			float x = (fireRect.center.x - iconRect.width / 2f) / Screen.width;
			float y = (fireRect.center.y - iconRect.height / 2f) / Screen.height;
			slot.icon.transform.position = new Vector3 (x, y, slot.icon.transform.position.z);
		}
	}
	
	private float fireNextTime1 = 0;		// used by the bullets, which have a minimum delay from firing one until you can fire another
	private float fireNextTime2 = 0;		// used by the bullets, which have a minimum delay from firing one until you can fire another
	private float fireNextTime3 = 0;		// used by the bullets, which have a minimum delay from firing one until you can fire another
	private float fireNextTime4 = 0;		// used by the bullets, which have a minimum delay from firing one until you can fire another
	private BulletScript beam1 = null;		// keep track of a beam bullet, because it is created once then sort of leased to the user
	private BulletScript beam2 = null;		// keep track of a beam bullet, because it is created once then sort of leased to the user
	private BulletScript beam3 = null;		// keep track of a beam bullet, because it is created once then sort of leased to the user
	private BulletScript beam4 = null;		// keep track of a beam bullet, because it is created once then sort of leased to the user
	
	private float thrusterScale = 1f;
	private ParticleEmitter thrusterParticleEmitter = null;
	private Vector3 thrusterLocalVelocity = Vector3.zero;
	private float thrusterMinEnergy = 0f;
	private float thrusterMaxEnergy = 0f;
	private float thrusterMinSize = 0f;
	private float thrusterMaxSize = 0f;
	private Transform thrusterAnimatedTexture = null;
	private Vector3 thrusterLocalScale = Vector3.zero;
	
	private TrailRenderer trailRenderer1 = null;
	private float trailRenderer1StartWidth = 0f;
	private float trailRenderer1EndWidth = 0f;
	private TrailRenderer trailRenderer2 = null;
	private float trailRenderer2StartWidth = 0f;
	private float trailRenderer2EndWidth = 0f;
	
	private static PlayerFireScript fireScript1 = null;	// fire button for weapon type 1 (can be null)
	private static PlayerFireScript fireScript2 = null;	// fire button for weapon type 2 (can be null)
	private static PlayerFireScript fireScript3 = null;	// fire button for weapon type 3 (can be null)
	private static PlayerFireScript fireScript4 = null;	// fire button for weapon type 4 (can be null)
	private static Rect fireInputRect1;					// screen pos for gui hit test for gun 1 fire input
	private static Rect fireInputRect2;					// screen pos for gui hit test for gun 2 fire input
	private static Rect fireInputRect3;					// screen pos for gui hit test for gun 3 fire input
	private static Rect fireInputRect4;					// screen pos for gui hit test for gun 4 fire input
	
	private static PlayerShieldScript shieldScript = null;	// shield button, can be null
	private static PlayerPowerScript powerBulletScript = null;	// power up input for bullets from this script, and can be null
	private static PlayerPowerScript powerBulletScript2 = null;	// power up input for bullets from this script, and can be null
	private static PlayerPowerScript powerBulletScript3 = null;	// power up input for bullets from this script, and can be null
	private static PlayerPowerScript powerBounceScript = null;	// power up input for bounces from this script, and can be null
	private static PlayerPowerScript powerBounceScript2 = null;	// power up input for bounces from this script, and can be null
	private static PlayerPowerScript powerBounceScript3 = null;	// power up input for bounces from this script, and can be null
	private static PlayerThrustTurnScript thrustTurnScript = null;	// thrust and turn touch movement area, from this script, and can be null
	private static Rect shieldInputRect;				// screen pos for gui hit test for shield input
	private static Rect powerBulletInputRect;			// screen pos for gui hit test for power up input for bullets
	private static Rect powerBounceInputRect;			// screen pos for gui hit test for power up input for bounces
	private static Rect thrustInputRect;				// screen pos for gui hit test for thrust and turn touch input
	private static bool thrustTouchActive = false;			// true if user is using the touch screen thrust and turn, false if not (still may need to test mouse input)
	private static int thrustTouchId = 0;					// if there is a touch for thrust, this is the finger id, else it is 0
	
	// these are set by the elements in overlay buttons
	public static PlayerExtraLifeScript ExtraLife1 = null;
	public static PlayerExtraLifeScript ExtraLife2 = null;
	public static PlayerExtraLifeScript ExtraLife3 = null;
	public static PlayerExtraLifeScript ExtraLife4 = null;
	public static PlayerExtraLifeScript ExtraLife5 = null;
	public static PlayerBombIconScript BombIcon1 = null;
	public static PlayerBombIconScript BombIcon2 = null;
	public static PlayerBombIconScript BombIcon3 = null;
	public static PlayerBombIconScript BombIcon4 = null;
	public static PlayerBombIconScript BombIcon5 = null;
	public static PlayerBombIconScript BombIcon6 = null;
	public static PlayerBombIconScript BombIcon7 = null;
	public static PlayerBombIconScript BombIcon8 = null;
	public static PlayerBombIconScript BombIcon9 = null;

	public static GameObject PlayerObject = null;			// global variable to the original copy of this object when spawned
	public static PlayerScript PlayerObjectScript = null;	// global variable to the original copy of this object when spawned
	/// <summary>
	/// IsDead is set only when a death happens with no extra lives left.
	/// </summary>
	public static bool IsDead = false;						// when true, the player is dead and remaining visually for inspectation, but can't move, etc...
	private static Quaternion startRotation = Quaternion.identity;	// at the start of the game, initialise the rotation to this, so that when the ship respawns it can use this rotation value
	/// <summary>
	/// The value -1 marks the layer as not looked up yet.
	/// </summary>
	private static int playerLayer = -1;					// block maps that intersect with the player don't damage the player
	
	private bool shieldActive = false;
	private float shieldFraction = 1f;				// between 0.0 and 1.0, 1.0 means the shield is at full strength
	private float shieldChargeWaitSeconds = 0f;		// when this runs out shield recharging starts again
	private Vector3 overrideRespawnPosition;
	private bool doOverrideRespawnPosition = false;

	// -- menu
	
	private static bool pausedMenu = false;
	private static bool pausedCredits = false;
	private static bool pausedObjectives = false;
	private static bool pausedFail = false;
	private static bool pausedLevelComplete = false;
	private static bool pausedLevelGameOver = false;
	public static bool Paused { get { return PausedMenu || PausedCredits ||  PausedObjectives || PausedFail || PausedLevelComplete || PausedLevelGameOver || PausedTalk; } }
	public static bool PausedMenu { get { return pausedMenu; } set { pausedMenu = value; } }
	public static bool PausedCredits { get { return pausedCredits; } set { pausedCredits = value; } }
	public static bool PausedObjectives { get { return pausedObjectives; } set { pausedObjectives = value; } }
	public static bool PausedFail { get { return pausedFail; } set { pausedFail = value; } }
	public static bool PausedLevelComplete { get { return pausedLevelComplete; } set { pausedLevelComplete = value; } }
	public static bool PausedLevelGameOver { get { return pausedLevelGameOver; } set { pausedLevelGameOver = value; } }
	public static bool PausedTalk { get { return GUICustomTalkScript.TalkIsActivePauseGame; } }

	public enum DragButton {
		none=0,
		weapon1=1,
		weapon2=2,
		weapon3=3,
		weapon4=4,
		bullet=5,
		bounce=6,
	};
	
	private void DragSetReleaseAll() {
		for (int dragLoop=0; dragLoop<maxDrag; dragLoop++) {
			dragData[dragLoop].released = true;
		}
	}
	
	private void DragCheckButton (int id, DragButton button, bool isNew) {
		// see if an existing active drag is on this button
		for (int dragLoop=0; dragLoop<maxDrag; dragLoop++) {
			if (dragData[dragLoop].hasData && dragData[dragLoop].touchId == id) {
				// found it, it still exists
				if (isNew) {
					// no longer dragging, perform the original drag
					DragPerform(dragData[dragLoop].first, dragData[dragLoop].last);
					// also, this is a new drag (from a different button), so restart the drag
					dragData[dragLoop].first = button;
					dragData[dragLoop].last = button;
					dragData[dragLoop].released = false;
				} else {
					// update this drag since it is still going
					dragData[dragLoop].last = button;
					dragData[dragLoop].released = false;
				}
				return;
			}
		}
		// if we get here then there is no drag for this id/started on this button, find a free slot and fill it in
		for (int dragLoop=0; dragLoop<maxDrag; dragLoop++) {
			if (!dragData[dragLoop].hasData) {
				dragData[dragLoop].hasData = true;
				dragData[dragLoop].touchId = id;
				dragData[dragLoop].first = button;
				dragData[dragLoop].last = button;
				dragData[dragLoop].released = false;
				break;
			}
		}
	}
	
	// checks all active drags, if the drag was released then the command is done
	private void DragCheckAll() {
		for (int dragLoop=0; dragLoop<maxDrag; dragLoop++) {
			if (dragData[dragLoop].hasData && dragData[dragLoop].released) {
				DragPerform(dragData[dragLoop].first, dragData[dragLoop].last);
				dragData[dragLoop].hasData = false;
			}
		}
	}
	
	// do what the user expects for a given drag, which is to swap the weapons based on the weapon slot, or switch to that weapon type based on a fire button
	private void DragPerform(DragButton first, DragButton last) {
		// Dragging slot to slot swaps their contents. Dragging the bullet or bounce selector onto
		// a slot puts that weapon there. Any other pairing does nothing.
		switch (first) {
		case DragButton.none: break;
		case DragButton.weapon1:
			switch (last) {
			case DragButton.weapon1: break;
			case DragButton.weapon2: WeaponSwapSlots(ref weaponSlot1, ref weaponSlot2); break;
			case DragButton.weapon3: WeaponSwapSlots(ref weaponSlot1, ref weaponSlot3); break;
			case DragButton.weapon4: WeaponSwapSlots(ref weaponSlot1, ref weaponSlot4); break;
			}
			break;
		case DragButton.weapon2:
			switch (last) {
			case DragButton.weapon1: WeaponSwapSlots(ref weaponSlot2, ref weaponSlot1); break;
			case DragButton.weapon2: break;
			case DragButton.weapon3: WeaponSwapSlots(ref weaponSlot2, ref weaponSlot3); break;
			case DragButton.weapon4: WeaponSwapSlots(ref weaponSlot2, ref weaponSlot4); break;
			}
			break;
		case DragButton.weapon3:
			switch (last) {
			case DragButton.weapon1: WeaponSwapSlots(ref weaponSlot3, ref weaponSlot1); break;
			case DragButton.weapon2: WeaponSwapSlots(ref weaponSlot3, ref weaponSlot2); break;
			case DragButton.weapon3: break;
			case DragButton.weapon4: WeaponSwapSlots(ref weaponSlot3, ref weaponSlot4); break;
			}
			break;
		case DragButton.weapon4:
			switch (last) {
			case DragButton.weapon1: WeaponSwapSlots(ref weaponSlot4, ref weaponSlot1); break;
			case DragButton.weapon2: WeaponSwapSlots(ref weaponSlot4, ref weaponSlot2); break;
			case DragButton.weapon3: WeaponSwapSlots(ref weaponSlot4, ref weaponSlot3); break;
			case DragButton.weapon4: break;
			}
			break;
		case DragButton.bullet:
			switch (last) {
			case DragButton.bullet: break;
			case DragButton.weapon1: WeaponSetWeaponSlot(ref weaponSlot1, WeaponType.bullet); break;
			case DragButton.weapon2: WeaponSetWeaponSlot(ref weaponSlot2, WeaponType.bullet); break;
			case DragButton.weapon3: WeaponSetWeaponSlot(ref weaponSlot3, WeaponType.bullet); break;
			case DragButton.weapon4: WeaponSetWeaponSlot(ref weaponSlot4, WeaponType.bullet); break;
			}
			break;
		case DragButton.bounce:
			switch (last) {
			case DragButton.bounce: break;
			case DragButton.weapon1: WeaponSetWeaponSlot(ref weaponSlot1, WeaponType.bounce); break;
			case DragButton.weapon2: WeaponSetWeaponSlot(ref weaponSlot2, WeaponType.bounce); break;
			case DragButton.weapon3: WeaponSetWeaponSlot(ref weaponSlot3, WeaponType.bounce); break;
			case DragButton.weapon4: WeaponSetWeaponSlot(ref weaponSlot4, WeaponType.bounce); break;
			}
			break;
		}
	}
	
	private void OnLevelWasLoaded (int level) {
		// Touches held across the load are made to wait for release before counting as input.
		MainScript.TouchWaitForRelease ();

		// menu

		pausedMenu = false;
		pausedCredits = false;
		pausedObjectives = false;
		pausedFail = false;
		pausedLevelComplete = false;
		pausedLevelGameOver = false;
		
		// fire button
		
		fireScript1 = null;
		fireScript2 = null;
		fireScript3 = null;
		fireScript4 = null;
		
		// shield and weapon select

		shieldScript = null;
		powerBulletScript = null;
		powerBulletScript2 = null;
		powerBulletScript3 = null;
		powerBounceScript = null;
		powerBounceScript2 = null;
		powerBounceScript3 = null;
		thrustTurnScript = null;
		
		// locals

		thrustTouchActive = false;
		thrustTouchId = 0;
		
		// -- overlay buttons
		
		ExtraLife1 = null;
		ExtraLife2 = null;
		ExtraLife3 = null;
		ExtraLife4 = null;
		ExtraLife5 = null;
		
		BombIcon1 = null;
		BombIcon2 = null;
		BombIcon3 = null;
		BombIcon4 = null;
		BombIcon5 = null;
		BombIcon6 = null;
		BombIcon7 = null;
		BombIcon8 = null;
		BombIcon9 = null;
		
		IsDead = false;
		
		// reset weapon slot variables
		weaponSlot1.OnLevelWasLoaded ();
		weaponSlot2.OnLevelWasLoaded ();
		weaponSlot3.OnLevelWasLoaded ();
		weaponSlot4.OnLevelWasLoaded ();

		// reset weapon levels
		for (int loopType=0; loopType<(int)WeaponType.NumberOfTypes; loopType++) {
			weaponLevel[loopType] = WeaponLevel.one;
			weaponPowerUpFraction[loopType] = 0f;
		}
	}

	private void Start () {
		PlayerObject = gameObject;
		PlayerObjectScript = this;
		IsDead = false;
		startRotation = transform.rotation;
		
		// The layer lookup is cached in a static and done only on the first spawn.
		if (playerLayer == -1)
			playerLayer = LayerMask.NameToLayer("Player");
		gameObject.layer = playerLayer;
		
		Transform t;
		t = gameObject.transform.Find("PlayerThrusterEffect");
		if (t != null) {
			thrusterParticleEmitter = t.particleEmitter;
			thrusterLocalVelocity = thrusterParticleEmitter.localVelocity;
			thrusterMinEnergy = thrusterParticleEmitter.minEnergy;
			thrusterMaxEnergy = thrusterParticleEmitter.maxEnergy;
			thrusterMinSize = thrusterParticleEmitter.minSize;
			thrusterMaxSize = thrusterParticleEmitter.maxSize;
		}
		
		t = gameObject.transform.Find("playerThrusterPrefab");
		if (t != null) {
			thrusterAnimatedTexture = t;
			thrusterLocalScale = thrusterAnimatedTexture.localScale;
		}

		t = gameObject.transform.Find("playerTrail");
		if (t != null) {
			trailRenderer1 = t.GetComponent(typeof(TrailRenderer)) as TrailRenderer;
			if (trailRenderer1 != null) {
				trailRenderer1StartWidth = trailRenderer1.startWidth;
				trailRenderer1EndWidth = trailRenderer1.endWidth;
			}
		}
		
		t = gameObject.transform.Find("playerTrail2");
		if (t != null) {
			trailRenderer2 = t.GetComponent(typeof(TrailRenderer)) as TrailRenderer;
			if (trailRenderer2 != null) {
				trailRenderer2StartWidth = trailRenderer2.startWidth;
				trailRenderer2EndWidth = trailRenderer2.endWidth;
			}
		}
		
		t = gameObject.transform.Find("playerShipHaloShieldPrefab");
		if (t != null) {
			shieldTransform = t;
			shieldLocalScale = shieldTransform.localScale;
			// The shield starts hidden at zero scale. The saved scale is restored while it is up.
			shieldTransform.localScale = Vector3.zero;
		}
		
		if (rigidbody == null)
			Debug.LogError("Player ship " + gameObject.name + " needs a Rigidbody component in order to pick up miners");
		
		// The editor scale is captured before shrinking, with or without a warp-in effect. Update
		// sets the scale from it, and with the effect the ship starts at 1% size.
		warpScaleDefault = gameObject.transform.localScale;	// save this for resetting later, then it will have the editors intended scale
		if (warpInEffect != null) {
			GameObject o;
			o = Instantiate(warpInEffect) as GameObject;
			if (o != null)
				o.transform.position = transform.position;
			warpInScale = warpInScaleMin;
			gameObject.transform.localScale = warpScaleDefault * warpInScale;
		}
		if (warpInSFX != null)
			AudioSource.PlayClipAtPoint(warpInSFX, transform.position, warpInSFXVolume);
		// spawnTime counts up in Update; the ship is invulnerable while it is below
		// spawnInvulnerableTimeSeconds.
		spawnTime = 0f;	// set this variable to 0 so the ship doesn't get immediately killed after spawning due to spawn invulnerability being exceeded
		
		// The icon prefabs are disabled so only the instantiated per-slot copies are shown.
		if (iconBullet != null && iconBullet.guiTexture != null)
			iconBullet.guiTexture.enabled = false;
		if (iconBullet2 != null && iconBullet2.guiTexture != null)
			iconBullet2.guiTexture.enabled = false;
		if (iconBullet3 != null && iconBullet3.guiTexture != null)
			iconBullet3.guiTexture.enabled = false;
		if (iconBounce != null && iconBounce.guiTexture != null)
			iconBounce.guiTexture.enabled = false;
		if (iconBounce2 != null && iconBounce2.guiTexture != null)
			iconBounce2.guiTexture.enabled = false;
		if (iconBounce3 != null && iconBounce3.guiTexture != null)
			iconBounce3.guiTexture.enabled = false;
		if (iconMissile != null && iconMissile.guiTexture != null)
			iconMissile.guiTexture.enabled = false;
		if (iconMissile2 != null && iconMissile2.guiTexture != null)
			iconMissile2.guiTexture.enabled = false;
		if (iconMissile3 != null && iconMissile3.guiTexture != null)
			iconMissile3.guiTexture.enabled = false;
		if (iconBeam != null && iconBeam.guiTexture != null)
			iconBeam.guiTexture.enabled = false;
		if (iconBeam2 != null && iconBeam2.guiTexture != null)
			iconBeam2.guiTexture.enabled = false;
		if (iconBeam3 != null && iconBeam3.guiTexture != null)
			iconBeam3.guiTexture.enabled = false;
		if (iconBulletBomb != null && iconBulletBomb.guiTexture != null)
			iconBulletBomb.guiTexture.enabled = false;
		if (iconBounceBomb != null && iconBounceBomb.guiTexture != null)
			iconBounceBomb.guiTexture.enabled = false;
		if (iconMissileBomb != null && iconMissileBomb.guiTexture != null)
			iconMissileBomb.guiTexture.enabled = false;
		if (iconBeamBomb != null && iconBeamBomb.guiTexture != null)
			iconBeamBomb.guiTexture.enabled = false;
		
		// if a weapon slot uses a weapon type that doesn't have a bullet prefab assigned, clear it so it doesn't get assigned to another icon
		WeaponSlotCheckBulletExists (ref weaponSlot1);
		WeaponSlotCheckBulletExists (ref weaponSlot2);
		WeaponSlotCheckBulletExists (ref weaponSlot3);
		WeaponSlotCheckBulletExists (ref weaponSlot4);
		
		// fill in any unassigned slots with weapon types of weapons that have bullet prefabs assigned, in priority order of when the bullets are checked for below
		// if currently no bombs are assigned
		if (WeaponTypeToSlot (WeaponType.bulletBomb) == 0 && WeaponTypeToSlot (WeaponType.bounceBomb) == 0 && WeaponTypeToSlot (WeaponType.missileBomb) == 0 && WeaponTypeToSlot (WeaponType.beamBomb) == 0) {
			// assign the first bomb type that has a bullet prefab
			if (weaponBulletBomb != null)
				CheckWeaponTypeAssigned (WeaponType.bulletBomb);
			else if (weaponBounceBomb != null)
				CheckWeaponTypeAssigned (WeaponType.bounceBomb);
			else if (weaponMissileBomb != null)
				CheckWeaponTypeAssigned (WeaponType.missileBomb);
			else if (weaponBeamBomb != null)
				CheckWeaponTypeAssigned (WeaponType.beamBomb);
		}
		// if currently no bullets are assigned
		if (WeaponTypeToSlot (WeaponType.bullet) == 0 && WeaponTypeToSlot (WeaponType.bounce) == 0) {
			// set bullet slot gun to bullet then whatever has bullet prefabs
			if (weaponBullet1 != null || weaponBullet2 != null || weaponBullet3 != null)
				CheckWeaponTypeAssigned (WeaponType.bullet);
			else if (weaponBounce1 != null || weaponBounce2 != null || weaponBounce3 != null)
				CheckWeaponTypeAssigned (WeaponType.bounce);
		}
		// set the other two guns to what is left with bullet prefabs in priority order
		if (weaponMissile1 != null || weaponMissile2 != null || weaponMissile3 != null)
			CheckWeaponTypeAssigned (WeaponType.missile);
		if (weaponBeam1 != null || weaponBeam2 != null || weaponBeam3 != null)
			CheckWeaponTypeAssigned (WeaponType.beam);
	}

	// -- respawn
	
	private void OnDestroy () {
		PlayerObject = null;
		PlayerObjectScript = null;
		IsDead = false;
		// Restores time in case the object is destroyed while a pause has set it to zero.
		Time.timeScale = 1f;	// set global time scale back to normal
	}
	
	// after dying, if the user still has a life remaining, the ship respawns. an override position makes it respawn there instead of where it died
	public void ClearOverrideRespawnPosition () {
		doOverrideRespawnPosition = false;
	}
	
	public void SetOverrideRespawnPosition (Vector3 pos) {
		doOverrideRespawnPosition = true;
		overrideRespawnPosition = pos;
	}

	public void Died () {
		// Clearing the auto-fire waits lets the respawned ship fire at once. Each held beam is
		// told its creator died and then forgotten, so no beam stays tied to the old life.
		fireNextTime1 = 0f;
		fireNextTime2 = 0f;
		fireNextTime3 = 0f;
		fireNextTime4 = 0f;
		if (beam1 != null) {
			beam1.BeamCreatorDied();
			beam1 = null;
		}
		if (beam2 != null) {
			beam2.BeamCreatorDied();
			beam2 = null;
		}
		if (beam3 != null) {
			beam3.BeamCreatorDied();
			beam3 = null;
		}
		if (beam4 != null) {
			beam4.BeamCreatorDied();
			beam4 = null;
		}

		// The last life is not spent: at zero extra lives death is final and IsDead stops all
		// further updates.
		if (numberOfExtraLives > 0) {
			numberOfExtraLives--;

			// respawn at the override position if one was set
			if (doOverrideRespawnPosition)
				transform.position = overrideRespawnPosition;
			transform.rotation = startRotation;	// from when it was first loaded, since we don't have a place to save this at runtime (we don't want ship's rotation to be saved in a prefab though, since then all instances use the one rotation)
			if (rigidbody != null) {
				rigidbody.angularVelocity = Vector3.zero;
				rigidbody.velocity = Vector3.zero;
			}
			// Thrust queued for the next FixedUpdate is dropped so the respawned ship does not
			// drift.
			rigidbodyThrust = Vector3.zero;
			
			if (warpInEffect != null) {
				GameObject o;
				o = Instantiate(warpInEffect) as GameObject;
				if (o != null)
					o.transform.position = transform.position;
				// Respawn reshrinks from the current scale. Update resets the scale to
				// warpScaleDefault after each warp, so this is the editor scale; a ship that died
				// mid-warp keeps the default it has.
				if (!WarpInActive)
					warpScaleDefault = gameObject.transform.localScale;	// save this for resetting later, then it will have the editors intended scale
				warpInScale = warpInScaleMin;
				gameObject.transform.localScale = warpScaleDefault * warpInScale;
			}
			if (warpInSFX != null)
				AudioSource.PlayClipAtPoint(warpInSFX, transform.position, warpInSFXVolume);
			spawnTime = 0f;	// set this variable to 0 so the ship doesn't get immediately killed after spawning due to spawn invulnerability being exceeded
			
		} else {	// user has nore lives remaining, so let the game over occur
			IsDead = true;
			// Zero scale hides the ship while the object and its static references stay valid.
			gameObject.transform.localScale = warpScaleDefault * 0f;	// this effectively hides the visual, it can't be safely deleted because it is referred to by some static variables
		}

		// tell miners that their target has died, so they should do something else (like return to the player or seek a new target)
		MinerScript.PlayerDied(gameObject);
	}

	// -- fixed update, for changing the rigidbody velocity

	private static float Damp (float value, float aimValue, float fractionPer60th, float timeSeconds) {
		// Frame-rate independent easing: fractionPer60th is the share of the gap closed in one
		// 60th of a second, raised to the power of how many 60ths have passed. With 0.05 and 1/60
		// s the factor is 0.05; with 1/30 s it is 1 - 0.95^2 = 0.0975, so a slower frame closes
		// more of the gap.
		float factor = 1f - Mathf.Pow (1f - fractionPer60th, 60f * timeSeconds);
		// A zero or negative time gives a factor of 0 or less, and the value is left as it is. A
		// factor of 1 or more snaps straight to the aim.
		if (factor <= 0f)
			;
		else if (factor >= 1f)
			value = aimValue;
		else
			value += (aimValue - value) * factor;
		return value;
	}
	
	private void FixedUpdate () {
		if (rigidbody != null)
			rigidbody.AddForce(rigidbodyThrust, ForceMode.Force);
	}
	
	// -- update, for drawing the scene
	
	private void Update () {
		// clear state
		rigidbodyThrust = Vector3.zero;
		
		// Pausing sets timeScale to 0, which makes deltaTime 0. The early return below then skips
		// all ship logic until unpaused.
		if (PausedMenu || PausedCredits || PausedObjectives || PausedFail || PausedLevelComplete || PausedLevelGameOver || PausedTalk) {
			// when paused bring it to a halt, so that Update isn't called repeatedly
			Time.timeScale = 0f;
		} else {
			// when running, the timescale is always 1.0
			Time.timeScale = 1f;	// set global time scale to normal
		}
		
		if (Time.deltaTime <= 0f)
			return;	// because of the pause system

		// do nothing while waiting for respawn
		if (IsDead)
			return;
		
		// while warping in the ship isn't allowed to thrust, fire or shield
		if (warpInScale < 1f) {
			
			// Growth is linear: with warpInScaleTimeSeconds = 1, a 0.1 s frame adds 0.1. The scale
			// is clamped at 1, which ends WarpInActive.
			warpInScale += Time.deltaTime / warpInScaleTimeSeconds;
			if (warpInScale > 1f)
				warpInScale = 1f;
			gameObject.transform.localScale = warpScaleDefault * warpInScale;
			
		} else {
			
			// set default scale
			gameObject.transform.localScale = warpScaleDefault;
		}
		
		// limit time after respawn that player is invulnerable
		spawnTime += Time.deltaTime;
		
		// -- update camera
		
		float cameraOffsetX = transform.position.x;
		float cameraOffsetY = transform.position.y;
		
		// get input from boundary script and check against ground level
		if (PlayerBoundaryScript.GroundLevelSet) {
			if (aboveGround) {
				// player is above ground level, see if player has dropped below
				if (cameraOffsetY < PlayerBoundaryScript.GroundLevelBottom) {
					aboveGround = false;	// change above ground value
				}
			} else {
				// player is below ground level, see if player has gone back above
				if (cameraOffsetY > PlayerBoundaryScript.GroundLevelTop) {
					aboveGround = true;		// change above ground value
				}
			}
		}
		
		// The camera is first centred on the ship so that the edge rays below measure this frame's
		// view. The shift is then worked out from that centred position.
		Camera.mainCamera.transform.position = new Vector3(cameraOffsetX, cameraOffsetY, Camera.mainCamera.transform.position.z);
		// This is the plane at the ship's depth, facing along z. The rays through the middle of
		// each viewport edge hit it at the world position that edge of the screen shows.
		Plane plane = new Plane(new Vector3(0f, 0f, 1f), transform.position);
		float rayDist;
		Ray rayTopCenter = Camera.mainCamera.ViewportPointToRay(new Vector3(0.5f, 1f, 0f));	// top center
		Ray rayBottomCenter = Camera.mainCamera.ViewportPointToRay(new Vector3(0.5f, 0.0f, 0f));	// bottom center
		Ray rayLeftCenter = Camera.mainCamera.ViewportPointToRay(new Vector3(0.0f, 0.5f, 0f));	// left center
		Ray rayRightCenter = Camera.mainCamera.ViewportPointToRay(new Vector3(1.0f, 0.5f, 0f));	// right center
		
		// check if each boundary needs to be checked against
		float shiftX = 0f;
		PlayerBoundaryScript.CameraBoundary boundaryX = PlayerBoundaryScript.CameraBoundary.None;
		float shiftY = 0f;
		PlayerBoundaryScript.CameraBoundary boundaryY = PlayerBoundaryScript.CameraBoundary.None;
		if (aboveGround) {
			if (PlayerBoundaryScript.AboveGroundTopSet && plane.Raycast(rayTopCenter, out rayDist)) {
				Vector3 p;
				p = rayTopCenter.origin + rayTopCenter.direction * rayDist;
				// The shift is how far the view edge passes the boundary. If the top edge reaches
				// y = 12 and the boundary is 10, the shift is 2 and the camera moves down by 2.
				if (p.y > PlayerBoundaryScript.AboveGroundTop) {
					shiftY = p.y - PlayerBoundaryScript.AboveGroundTop;
					boundaryY = PlayerBoundaryScript.CameraBoundary.AboveGroundTop;
				}
			}
			// The bottom check runs after the top one. When the view is taller than the allowed
			// area, the bottom boundary overwrites shiftY and wins.
			if (PlayerBoundaryScript.AboveGroundBottomSet && plane.Raycast(rayBottomCenter, out rayDist)) {
				Vector3 p;
				p = rayBottomCenter.origin + rayBottomCenter.direction * rayDist;
				if (p.y < PlayerBoundaryScript.AboveGroundBottom) {
					shiftY = p.y - PlayerBoundaryScript.AboveGroundBottom;
					boundaryY = PlayerBoundaryScript.CameraBoundary.AboveGroundBottom;
				}
			}
			if (PlayerBoundaryScript.AboveGroundLeftSet && plane.Raycast(rayLeftCenter, out rayDist)) {
				Vector3 p;
				p = rayLeftCenter.origin + rayLeftCenter.direction * rayDist;
				if (p.x < PlayerBoundaryScript.AboveGroundLeft) {
					shiftX = p.x - PlayerBoundaryScript.AboveGroundLeft;
					boundaryX = PlayerBoundaryScript.CameraBoundary.AboveGroundLeft;
				}
			}
			// The right check runs after the left one. When both are exceeded, the right boundary
			// wins.
			if (PlayerBoundaryScript.AboveGroundRightSet && plane.Raycast(rayRightCenter, out rayDist)) {
				Vector3 p;
				p = rayRightCenter.origin + rayRightCenter.direction * rayDist;
				if (p.x > PlayerBoundaryScript.AboveGroundRight) {
					shiftX = p.x - PlayerBoundaryScript.AboveGroundRight;
					boundaryX = PlayerBoundaryScript.CameraBoundary.AboveGroundRight;
				}
			}
		
		} else {
			if (PlayerBoundaryScript.BelowGroundTopSet && plane.Raycast(rayTopCenter, out rayDist)) {
				Vector3 p;
				p = rayTopCenter.origin + rayTopCenter.direction * rayDist;
				if (p.y > PlayerBoundaryScript.BelowGroundTop) {
					shiftY = p.y - PlayerBoundaryScript.BelowGroundTop;
					boundaryY = PlayerBoundaryScript.CameraBoundary.BelowGroundTop;
				}
			}
			if (PlayerBoundaryScript.BelowGroundBottomSet && plane.Raycast(rayBottomCenter, out rayDist)) {
				Vector3 p;
				p = rayBottomCenter.origin + rayBottomCenter.direction * rayDist;
				if (p.y < PlayerBoundaryScript.BelowGroundBottom) {
					shiftY = p.y - PlayerBoundaryScript.BelowGroundBottom;
					boundaryY = PlayerBoundaryScript.CameraBoundary.BelowGroundBottom;
				}
			}
			if (PlayerBoundaryScript.BelowGroundLeftSet && plane.Raycast(rayLeftCenter, out rayDist)) {
				Vector3 p;
				p = rayLeftCenter.origin + rayLeftCenter.direction * rayDist;
				if (p.x < PlayerBoundaryScript.BelowGroundLeft) {
					shiftX = p.x - PlayerBoundaryScript.BelowGroundLeft;
					boundaryX = PlayerBoundaryScript.CameraBoundary.BelowGroundLeft;
				}
			}
			if (PlayerBoundaryScript.BelowGroundRightSet && plane.Raycast(rayRightCenter, out rayDist)) {
				Vector3 p;
				p = rayRightCenter.origin + rayRightCenter.direction * rayDist;
				if (p.x > PlayerBoundaryScript.BelowGroundRight) {
					shiftX = p.x - PlayerBoundaryScript.BelowGroundRight;
					boundaryX = PlayerBoundaryScript.CameraBoundary.BelowGroundRight;
				}
			}
		}
		
		// Blending starts only when the clamp moves from one active boundary to a different active
		// one. Without it the camera would jump the whole distance between the two shifts in a
		// single frame. Moving to or from no boundary is not blended.
		if (boundaryX != PlayerBoundaryScript.CameraBoundary.None && cameraXBoundary != PlayerBoundaryScript.CameraBoundary.None && boundaryX != cameraXBoundary)
			cameraXBlend = true;
		else if (cameraXBlend && Mathf.Abs (cameraXOffset - shiftX) < cameraBlendDoneDistance)
			cameraXBlend = false;
		
		if (boundaryY != PlayerBoundaryScript.CameraBoundary.None && cameraYBoundary != PlayerBoundaryScript.CameraBoundary.None && boundaryY != cameraYBoundary)
			cameraYBlend = true;
		else if (cameraYBlend && Mathf.Abs (cameraYOffset - shiftY) < cameraBlendDoneDistance)
			cameraYBlend = false;

		cameraXBoundary = boundaryX;
		cameraYBoundary = boundaryY;
		
		// move camera by the shift value
		if (cameraXBlend)
			cameraXOffset = Damp (cameraXOffset, shiftX, 0.05f, Time.deltaTime);
		else
			cameraXOffset = shiftX;
		if (cameraYBlend)
			cameraYOffset = Damp (cameraYOffset, shiftY, 0.05f, Time.deltaTime);
		else
			cameraYOffset = shiftY;
		// The offset is subtracted, so a positive shift (past the top or right) moves the camera
		// down or left, back inside.
		cameraOffsetX = transform.position.x - cameraXOffset;
		cameraOffsetY = transform.position.y - cameraYOffset;

		Camera.mainCamera.transform.position = new Vector3(cameraOffsetX, cameraOffsetY, Camera.mainCamera.transform.position.z);
		
		// -- allow update for firing guns, and for turning and thrusting
		
		thrusterScale = thrusterMinScale;
		fireNextTime1 -= Time.deltaTime;
		fireNextTime2 -= Time.deltaTime;
		fireNextTime3 -= Time.deltaTime;
		fireNextTime4 -= Time.deltaTime;

		if (thrustTurnScript != null)
			thrustTurnScript.ClearCurrentTouchPosition();	// needed because drag is managed in Update() but the script store this state in LateUpfate()
		
		// when warping in the ship can't thrust, fire or shield
		if (!WarpInActive) {
			// get player input to decide when to thrust, fire and shield
			
			bool isFiring1 = false;
			bool isFiring2 = false;
			bool isFiring3 = false;
			bool isFiring4 = false;
			bool isShielding = false;
			
			if (MainScript.TouchCount() == 0) {
				// if given a value of 0, then use the mouse as the input, or if mouse not available, do nothing
				thrustTouchActive = false;
			} else {
				// get input direction from touch anywhere in the screen, except from the left and right sides
				bool thrustHit = false;
				for (int touchLoop=0; touchLoop<MainScript.TouchCount(); touchLoop++) {
					Vector2 touchPos;
					int id;
					bool isNew, isReleased;
					MainScript.TouchGet(touchLoop, out touchPos, out id, out isNew, out isReleased);
					if (thrustInputRect.Contains(touchPos)) {
						thrustHit = true;
					} else {
						// A held thrust touch keeps control after sliding out of the area. A new
						// touch outside does not take over.
						if (thrustTouchActive && id == thrustTouchId && isNew == false)
							thrustHit = true;
					}
					if (thrustHit) {
						// set active if it contains contains the initial touch point/held touch point and never move it
						thrustTouchActive = true;
						thrustTouchId = id;
						
						// retrieve aim tilt value
						// (touchPos.x - centre) / half width  gives a value that goes from -1 to 1 exactly at the edges
						// (touchPos.y - centre) / half height gives a value that goes from -1 to 1 exactly at the edges
						Vector2 v = touchPos - thrustInputRect.center;
						v.x /= thrustInputRect.width * 0.5f;
						v.y /= thrustInputRect.height * 0.5f;
						
						// if pressing down, then turn the ship in the direction that your thumb is from the centre of the screen (where the ship side is roughly pointing)
						float dist = (Mathf.Abs(v.x) > Mathf.Abs(v.y)) ? Mathf.Abs(v.x) : Mathf.Abs(v.y);
						if (dist > 0.2f) {
							// during the 0.0 to 0.2 range none is used (dead zone)
							dist = (dist - 0.2f) / 0.6f;	// scales the 0.2 to 0.8 range into the range 0.0 to 1.0
							if (dist > 1f) dist = 1f;
							DoThrust(dist);
						}
						// Turning happens even inside the dead zone, so a light touch near the
						// centre steers without thrusting. At the exact centre the up vector is
						// zero.
						DoTurnRelative(v.x, v.y);
						
						if (thrustTurnScript != null)
							thrustTurnScript.SetCurrentTouchPosition (ref touchPos);
						// Only one touch drives thrust each frame. The first one that matches
						// wins.
						break;
					}
				}
				if (!thrustHit) {
					thrustTouchActive = false;
				}
	
				// find if using either fire button
				for (int touchLoop=0; touchLoop<MainScript.TouchCount(); touchLoop++) {
					Vector2 touchPos;
					int id;
					bool isNew, isReleased;
					MainScript.TouchGet(touchLoop, out touchPos, out id, out isNew, out isReleased);
					if (fireInputRect1.Contains (touchPos)) {
						if (isNew) {
							// A fresh press clears the auto-fire wait so a tap always fires at
							// once. A held press then fires again only each time
							// autoFireTimeSeconds runs out.
							fireNextTime1 = 0f;
							DoFire1 ();
							isFiring1 = true;
						} else {
							if (fireNextTime1 <= 0f) {
								DoFire1 ();
								isFiring1 = true;
							}
						}
						// Each break means at most one fire or shield button is handled per frame.
						// A second finger on another button is ignored until the first lifts.
						break;
					} else if (fireInputRect2.Contains (touchPos)) {
						if (isNew) {
							fireNextTime2 = 0f;
							DoFire2 ();
							isFiring2 = true;
						} else {
							if (fireNextTime2 <= 0f) {
								DoFire2 ();
								isFiring2 = true;
							}
						}
						break;
					} else if (fireInputRect3.Contains (touchPos)) {
						if (isNew) {
							fireNextTime3 = 0f;
							DoFire3 ();
							isFiring3 = true;
						} else {
							if (fireNextTime3 <= 0f) {
								DoFire3 ();
								isFiring3 = true;
							}
						}
						break;
					} else if (fireInputRect4.Contains (touchPos)) {
						if (isNew) {
							fireNextTime4 = 0f;
							DoFire4 ();
							isFiring4 = true;
						} else {
							if (fireNextTime4 <= 0f) {
								DoFire4 ();
								isFiring4 = true;
							}
						}
						break;
					} else if (shieldInputRect.Contains (touchPos)) {
						DoShield ();
						isShielding = true;
						break;
					}
				}
			}
			
			// Any beam not held this frame is released, including one whose finger slid off the
			// button.
			if (!isFiring1) {
				DoRelease1 ();	// in case isFire1 is true because of a drag that has now left the input zone
			}
			if (!isFiring2) {
				DoRelease2 ();	// in case isFire2 is true because of a drag that has now left the input zone
			}
			if (!isFiring3) {
				DoRelease3 ();	// in case isFire3 is true because of a drag that has now left the input zone
			}
			if (!isFiring4) {
				DoRelease4 ();	// in case isFire4 is true because of a drag that has now left the input zone
			}
			if (!isShielding) {
				DoReleaseShield ();	// in case the shield is up because of a drag that has now left the input zone
			}
			
			// while the shield is up it drains and gets more and more translucent, until it is empty
			if (shieldActive) {
				// draining, when shield is on
				shieldFraction -= Time.deltaTime / shieldDrainTimeSeconds;
				// Once empty the shield stays active but invisible with fraction 0, so ShieldIsUp
				// is false until it is released and recharged.
				if (shieldFraction <= 0f) {
					// this happens when the shield is exhausted, just stop displaying it until its recharged
					shieldFraction = 0f;
					if (shieldTransform != null)
						shieldTransform.localScale = Vector3.zero;
				} else if (shieldTransform != null) {
					shieldTransform.localScale = shieldLocalScale;
					if (shieldTransform.renderer != null) {
						Color shieldColour = shieldTransform.renderer.material.color;
						shieldColour.a = shieldFraction;
						shieldTransform.renderer.material.color = shieldColour;
					}
				}
			} else {
				// recharging after shield has been released, after waiting for the charge delay
				if (shieldChargeWaitSeconds > 0f) {
					shieldChargeWaitSeconds -= Time.deltaTime;
					if (shieldChargeWaitSeconds < 0f) {
						shieldChargeWaitSeconds = 0f;
					}
				} else {
					shieldFraction += Time.deltaTime / shieldChargeTimeSeconds;
					if (shieldFraction > 1f) {
						shieldFraction = 1f;
					}
				}
				if (shieldTransform != null) {
					shieldTransform.localScale = Vector3.zero;
				}
			}
		}
		
		// find out which finger is on which button
		DragSetReleaseAll ();
		// This scan runs even while warping in, so weapon slots can be rearranged before the ship
		// can fire.
		for (int touchLoop=0; touchLoop<MainScript.TouchCount(); touchLoop++) {
			Vector2 touchPos;
			int id;
			bool isNew, isReleased;
			MainScript.TouchGet(touchLoop, out touchPos, out id, out isNew, out isReleased);
			if (fireInputRect1.Contains (touchPos)) {
				DragCheckButton (id, DragButton.weapon1, isNew);
			} else if (fireInputRect2.Contains (touchPos)) {
				DragCheckButton (id, DragButton.weapon2, isNew);
			} else if (fireInputRect3.Contains (touchPos)) {
				DragCheckButton (id, DragButton.weapon3, isNew);
			} else if (fireInputRect4.Contains (touchPos)) {
				DragCheckButton (id, DragButton.weapon4, isNew);
			} else if (powerBulletInputRect.Contains (touchPos)) {
				DragCheckButton (id, DragButton.bullet, isNew);
			} else if (powerBounceInputRect.Contains (touchPos)) {
				DragCheckButton (id, DragButton.bounce, isNew);
			} else {
				// A touch over no button still keeps its drag alive with last set to none.
				// Releasing there makes DragPerform do nothing.
				DragCheckButton (id, DragButton.none, isNew);
			}
		}
		DragCheckAll ();
		
		// test bounding boxes of peak miners, and pick them up, then remove miners from the scene
		MinerScript.TestPlayerPickUpAll (gameObject);
		
		// test bounding boxes of power up items, and pick them up, then remove items from the scene
		PowerUpScript.TestPlayerPickUpAll (gameObject);
		
		if (thrusterParticleEmitter != null) {
			// Particle values are scaled from the ones captured in Start, never from the current
			// values, so the scaling does not build up frame after frame.
			thrusterParticleEmitter.localVelocity = thrusterLocalVelocity * thrusterScale;
			thrusterParticleEmitter.minEnergy = thrusterMinEnergy * thrusterScale;
			thrusterParticleEmitter.maxEnergy = thrusterMaxEnergy * thrusterScale;
			thrusterParticleEmitter.minSize = thrusterMinSize * thrusterScale;
			thrusterParticleEmitter.maxSize = thrusterMaxSize * thrusterScale;
		}
		if (thrusterAnimatedTexture != null) {		// this doesn't have a script, only moves from here
			thrusterAnimatedTexture.localScale = thrusterLocalScale * thrusterScale;
		}
		
		// trail in the ship moving
		
		float newScale = 1f;
		if (rigidbody != null) {
			float speed = rigidbody.velocity.magnitude;
			// Trail width scales linearly from 0 at speed 0.5 to full at speed 4. Speed 2.25 gives
			// (2.25 - 0.5) / 3.5 = 0.5.
			if (speed < 4f) {
				if (speed < 0.5f)
					newScale = 0f;
				else
					newScale *= (speed - 0.5f) / 3.5f;
			}
		}
		if (trailRenderer1 != null) {
			trailRenderer1.startWidth = trailRenderer1StartWidth * newScale;
			trailRenderer1.endWidth = trailRenderer1EndWidth * newScale;
		}
		if (trailRenderer2 != null) {
			trailRenderer2.startWidth = trailRenderer2StartWidth * newScale;
			trailRenderer2.endWidth = trailRenderer2EndWidth * newScale;
		}
		
		// weapon icons
		
		UpdateWeaponIcon(ref weaponSlot1, fireScript1, fireInputRect1);
		UpdateWeaponIcon(ref weaponSlot2, fireScript2, fireInputRect2);
		UpdateWeaponIcon(ref weaponSlot3, fireScript3, fireInputRect3);
		UpdateWeaponIcon(ref weaponSlot4, fireScript4, fireInputRect4);
		
		// -- overlay buttons
		
		if (ExtraLife1 != null && ExtraLife1.guiTexture != null) ExtraLife1.guiTexture.enabled = (numberOfExtraLives >= 1 && !GUICustomTalkScript.TalkIsActiveHideScoreEtc && !MenuScript.MenuVisible && !CreditsScript.CreditsVisible && !ObjectivesScript.ObjectivesVisible);
		if (ExtraLife2 != null && ExtraLife2.guiTexture != null) ExtraLife2.guiTexture.enabled = (numberOfExtraLives >= 2 && !GUICustomTalkScript.TalkIsActiveHideScoreEtc && !MenuScript.MenuVisible && !CreditsScript.CreditsVisible && !ObjectivesScript.ObjectivesVisible);
		if (ExtraLife3 != null && ExtraLife3.guiTexture != null) ExtraLife3.guiTexture.enabled = (numberOfExtraLives >= 3 && !GUICustomTalkScript.TalkIsActiveHideScoreEtc && !MenuScript.MenuVisible && !CreditsScript.CreditsVisible && !ObjectivesScript.ObjectivesVisible);
		if (ExtraLife4 != null && ExtraLife4.guiTexture != null) ExtraLife4.guiTexture.enabled = (numberOfExtraLives >= 4 && !GUICustomTalkScript.TalkIsActiveHideScoreEtc && !MenuScript.MenuVisible && !CreditsScript.CreditsVisible && !ObjectivesScript.ObjectivesVisible);
		if (ExtraLife5 != null && ExtraLife5.guiTexture != null) ExtraLife5.guiTexture.enabled = (numberOfExtraLives >= 5 && !GUICustomTalkScript.TalkIsActiveHideScoreEtc && !MenuScript.MenuVisible && !CreditsScript.CreditsVisible && !ObjectivesScript.ObjectivesVisible);
		if (BombIcon1 != null && BombIcon1.guiTexture != null) BombIcon1.guiTexture.enabled = (numberOfBombs >= 1 && !GUICustomTalkScript.TalkIsActiveHideScoreEtc && !MenuScript.MenuVisible && !CreditsScript.CreditsVisible && !ObjectivesScript.ObjectivesVisible);
		if (BombIcon2 != null && BombIcon2.guiTexture != null) BombIcon2.guiTexture.enabled = (numberOfBombs >= 2 && !GUICustomTalkScript.TalkIsActiveHideScoreEtc && !MenuScript.MenuVisible && !CreditsScript.CreditsVisible && !ObjectivesScript.ObjectivesVisible);
		if (BombIcon3 != null && BombIcon3.guiTexture != null) BombIcon3.guiTexture.enabled = (numberOfBombs >= 3 && !GUICustomTalkScript.TalkIsActiveHideScoreEtc && !MenuScript.MenuVisible && !CreditsScript.CreditsVisible && !ObjectivesScript.ObjectivesVisible);
		if (BombIcon4 != null && BombIcon4.guiTexture != null) BombIcon4.guiTexture.enabled = (numberOfBombs >= 4 && !GUICustomTalkScript.TalkIsActiveHideScoreEtc && !MenuScript.MenuVisible && !CreditsScript.CreditsVisible && !ObjectivesScript.ObjectivesVisible);
		if (BombIcon5 != null && BombIcon5.guiTexture != null) BombIcon5.guiTexture.enabled = (numberOfBombs >= 5 && !GUICustomTalkScript.TalkIsActiveHideScoreEtc && !MenuScript.MenuVisible && !CreditsScript.CreditsVisible && !ObjectivesScript.ObjectivesVisible);
		if (BombIcon6 != null && BombIcon6.guiTexture != null) BombIcon6.guiTexture.enabled = (numberOfBombs >= 6 && !GUICustomTalkScript.TalkIsActiveHideScoreEtc && !MenuScript.MenuVisible && !CreditsScript.CreditsVisible && !ObjectivesScript.ObjectivesVisible);
		if (BombIcon7 != null && BombIcon7.guiTexture != null) BombIcon7.guiTexture.enabled = (numberOfBombs >= 7 && !GUICustomTalkScript.TalkIsActiveHideScoreEtc && !MenuScript.MenuVisible && !CreditsScript.CreditsVisible && !ObjectivesScript.ObjectivesVisible);
		if (BombIcon8 != null && BombIcon8.guiTexture != null) BombIcon8.guiTexture.enabled = (numberOfBombs >= 8 && !GUICustomTalkScript.TalkIsActiveHideScoreEtc && !MenuScript.MenuVisible && !CreditsScript.CreditsVisible && !ObjectivesScript.ObjectivesVisible);
		if (BombIcon9 != null && BombIcon9.guiTexture != null) BombIcon9.guiTexture.enabled = (numberOfBombs >= 9 && !GUICustomTalkScript.TalkIsActiveHideScoreEtc && !MenuScript.MenuVisible && !CreditsScript.CreditsVisible && !ObjectivesScript.ObjectivesVisible);
	}

	// -- late update, for checking input areas which could have been moved after awake
 
	private void LateUpdate () {
		// Input rects are read again every frame because the buttons may have moved since they
		// were registered. Icon positions follow the refreshed rects.
		FireInputRect1Update();
		FireInputRect2Update();
		FireInputRect3Update();
		FireInputRect4Update();
		ShieldInputRectUpdate();
		PowerBulletInputRectUpdate();
		PowerBounceInputRectUpdate();
		ThrustInputRectUpdate();
		UpdateWeaponIconPosition(ref weaponSlot1, fireInputRect1);
		UpdateWeaponIconPosition(ref weaponSlot2, fireInputRect2);
		UpdateWeaponIconPosition(ref weaponSlot3, fireInputRect3);
		UpdateWeaponIconPosition(ref weaponSlot4, fireInputRect4);
	}
	
	// -- fire buttons
	
	public static void FireInputRect1Update () {
		if (fireScript1 != null) {
			if (fireScript1.guiTexture != null) {
				fireInputRect1 = fireScript1.guiTexture.GetScreenRect();
			} else if (fireScript1.guiText != null) {
				fireInputRect1 = fireScript1.guiText.GetScreenRect();
			} else {
				Debug.LogError ("PlayerFireScript " + fireScript1.name + " is not attached to a GUITexture or GUIText");
			}
		}
	}
	
	public static void FireInputRect2Update () {
		if (fireScript2 != null) {
			if (fireScript2.guiTexture != null) {
				fireInputRect2 = fireScript2.guiTexture.GetScreenRect();
			} else if (fireScript2.guiText != null) {
				fireInputRect2 = fireScript2.guiText.GetScreenRect();
			} else {
				Debug.LogError ("PlayerFireScript " + fireScript2.name + " is not attached to a GUITexture or GUIText");
			}
		}
	}
	
	public static void FireInputRect3Update () {
		if (fireScript3 != null) {
			if (fireScript3.guiTexture != null) {
				fireInputRect3 = fireScript3.guiTexture.GetScreenRect();
			} else if (fireScript3.guiText != null) {
				fireInputRect3 = fireScript3.guiText.GetScreenRect();
			} else {
				Debug.LogError ("PlayerFireScript " + fireScript3.name + " is not attached to a GUITexture or GUIText");
			}
		}
	}
	
	public static void FireInputRect4Update () {
		if (fireScript4 != null) {
			if (fireScript4.guiTexture != null) {
				fireInputRect4 = fireScript4.guiTexture.GetScreenRect();
			} else if (fireScript4.guiText != null) {
				fireInputRect4 = fireScript4.guiText.GetScreenRect();
			} else {
				Debug.LogError ("PlayerFireScript " + fireScript4.name + " is not attached to a GUITexture or GUIText");
			}
		}
	}
	
	/// <summary>
	/// Setting a button refreshes its rect at once, so it can be hit before the next LateUpdate.
	/// </summary>
	public static PlayerFireScript FireScript1 { get { return fireScript1; } set { fireScript1 = value; FireInputRect1Update(); } }	// fire button for gun 1, can be null
	public static PlayerFireScript FireScript2 { get { return fireScript2; } set { fireScript2 = value; FireInputRect2Update(); } }	// fire button for gun 2, can be null
	public static PlayerFireScript FireScript3 { get { return fireScript3; } set { fireScript3 = value; FireInputRect3Update(); } }	// fire button for gun 3, can be null
	public static PlayerFireScript FireScript4 { get { return fireScript4; } set { fireScript4 = value; FireInputRect4Update(); } }	// fire button for gun 4, can be null
	
	// -- shield
	
	private Transform shieldTransform = null;
	private Vector3 shieldLocalScale = Vector3.zero;
	
	public static void ShieldInputRectUpdate () {
		if (shieldScript != null) {
			if (shieldScript.guiTexture != null) {
				shieldInputRect = shieldScript.guiTexture.GetScreenRect();
			} else if (shieldScript.guiText != null) {
				shieldInputRect = shieldScript.guiText.GetScreenRect();
			} else {
				Debug.LogError ("PlayerShieldScript " + shieldScript.name + " is not attached to a GUITexture or GUIText");
			}
		}
	}
	
	public static PlayerShieldScript ShieldScript { get { return shieldScript; } set { shieldScript = value; ShieldInputRectUpdate(); } }
	
	// -- power up
	
	public static void PowerBulletInputRectUpdate () {
		// The hit area comes from the first non-null of the three power scripts.
		PlayerPowerScript p = powerBulletScript;
		if (p == null)
			p = powerBulletScript2;
		if (p == null)
			p = powerBulletScript3;
		if (p != null) {
			if (p.guiTexture != null) {
				powerBulletInputRect = p.guiTexture.GetScreenRect();
			} else if (p.guiText != null) {
				powerBulletInputRect = p.guiText.GetScreenRect();
			} else {
				Debug.LogError ("PlayerPowerScript " + p.name + " is not attached to a GUITexture or GUIText");
			}
		}
		WeaponLevel powerLevel = GetPowerUpLevel (PowerUpScript.PowerUpType.bullet);
		// At level one the middle variant is preferred. At level two or three the third is
		// preferred. Each falls back to whichever variants exist, and only the shown one's
		// siblings are hidden.
		if (powerLevel == WeaponLevel.one) {
			// level one, show 2, hide 1 and 3
			if (powerBulletScript2 != null && powerBulletScript2.guiTexture != null) {
				powerBulletScript2.guiTexture.enabled = true;
				if (powerBulletScript != null && powerBulletScript.guiTexture != null)
					powerBulletScript.guiTexture.enabled = false;
				if (powerBulletScript3 != null && powerBulletScript3.guiTexture != null)
					powerBulletScript3.guiTexture.enabled = false;
			} else if (powerBulletScript != null && powerBulletScript.guiTexture != null) {
				powerBulletScript.guiTexture.enabled = true;
				if (powerBulletScript3 != null && powerBulletScript3.guiTexture != null)
					powerBulletScript3.guiTexture.enabled = false;
			} else if (powerBulletScript3 != null && powerBulletScript3.guiTexture != null) {
				powerBulletScript3.guiTexture.enabled = true;
			}
		} else if (powerLevel == WeaponLevel.two || powerLevel == WeaponLevel.three) {
			// has score power up, show 3, hide 1 and 2
			if (powerBulletScript3 != null && powerBulletScript3.guiTexture != null) {
				powerBulletScript3.guiTexture.enabled = true;
				if (powerBulletScript2 != null && powerBulletScript2.guiTexture != null)
					powerBulletScript2.guiTexture.enabled = false;
				if (powerBulletScript != null && powerBulletScript.guiTexture != null)
					powerBulletScript.guiTexture.enabled = false;
			} else if (powerBulletScript2 != null && powerBulletScript2.guiTexture != null) {
				powerBulletScript2.guiTexture.enabled = true;
				if (powerBulletScript != null && powerBulletScript.guiTexture != null)
					powerBulletScript.guiTexture.enabled = false;
			} else if (powerBulletScript != null && powerBulletScript.guiTexture != null) {
				powerBulletScript.guiTexture.enabled = true;
			}
		}
	}
	
	public static void PowerBounceInputRectUpdate () {
		PlayerPowerScript p = powerBounceScript;
		if (p == null)
			p = powerBounceScript2;
		if (p == null)
			p = powerBounceScript3;
		if (p != null) {
			if (p.guiTexture != null) {
				powerBounceInputRect = p.guiTexture.GetScreenRect();
			} else if (p.guiText != null) {
				powerBounceInputRect = p.guiText.GetScreenRect();
			} else {
				Debug.LogError ("PlayerPowerScript " + p.name + " is not attached to a GUITexture or GUIText");
			}
		}
		WeaponLevel powerLevel = GetPowerUpLevel (PowerUpScript.PowerUpType.bounce);
		if (powerLevel == WeaponLevel.one) {
			// level one, show 2, hide 1 and 3
			if (powerBounceScript2 != null && powerBounceScript2.guiTexture != null) {
				powerBounceScript2.guiTexture.enabled = true;
				if (powerBounceScript != null && powerBounceScript.guiTexture != null)
					powerBounceScript.guiTexture.enabled = false;
				if (powerBounceScript3 != null && powerBounceScript3.guiTexture != null)
					powerBounceScript3.guiTexture.enabled = false;
			} else if (powerBounceScript != null && powerBounceScript.guiTexture != null) {
				powerBounceScript.guiTexture.enabled = true;
				if (powerBounceScript3 != null && powerBounceScript3.guiTexture != null)
					powerBounceScript3.guiTexture.enabled = false;
			} else if (powerBounceScript3 != null && powerBounceScript3.guiTexture != null) {
				powerBounceScript3.guiTexture.enabled = true;
			}
		} else if (powerLevel == WeaponLevel.two || powerLevel == WeaponLevel.three) {
			// has score power up, show 3, hide 1 and 2
			if (powerBounceScript3 != null && powerBounceScript3.guiTexture != null) {
				powerBounceScript3.guiTexture.enabled = true;
				if (powerBounceScript2 != null && powerBounceScript2.guiTexture != null)
					powerBounceScript2.guiTexture.enabled = false;
				if (powerBounceScript != null && powerBounceScript.guiTexture != null)
					powerBounceScript.guiTexture.enabled = false;
			} else if (powerBounceScript2 != null && powerBounceScript2.guiTexture != null) {
				powerBounceScript2.guiTexture.enabled = true;
				if (powerBounceScript != null && powerBounceScript.guiTexture != null)
					powerBounceScript.guiTexture.enabled = false;
			} else if (powerBounceScript != null && powerBounceScript.guiTexture != null) {
				powerBounceScript.guiTexture.enabled = true;
			}
		}
	}
	
	public static PlayerPowerScript PowerBulletScript { get { return powerBulletScript; } set { powerBulletScript = value; PowerBulletInputRectUpdate(); } }
	public static PlayerPowerScript PowerBulletScript2 { get { return powerBulletScript2; } set { powerBulletScript2 = value; PowerBulletInputRectUpdate(); } }
	public static PlayerPowerScript PowerBulletScript3 { get { return powerBulletScript3; } set { powerBulletScript3 = value; PowerBulletInputRectUpdate(); } }
	public static PlayerPowerScript PowerBounceScript { get { return powerBounceScript; } set { powerBounceScript = value; PowerBounceInputRectUpdate(); } }
	public static PlayerPowerScript PowerBounceScript2 { get { return powerBounceScript2; } set { powerBounceScript2 = value; PowerBounceInputRectUpdate(); } }
	public static PlayerPowerScript PowerBounceScript3 { get { return powerBounceScript3; } set { powerBounceScript3 = value; PowerBounceInputRectUpdate(); } }
	
	// -- thrust and turn
	
	public static void ThrustInputRectUpdate () {
		if (thrustTurnScript != null) {
			if (thrustTurnScript.guiTexture != null) {
				thrustInputRect = thrustTurnScript.guiTexture.GetScreenRect();
			} else if (thrustTurnScript.guiText != null) {
				thrustInputRect = thrustTurnScript.guiText.GetScreenRect();
			} else {
				Debug.LogError ("PlayerThrustTurnScript " + thrustTurnScript.name + " is not attached to a GUITexture or GUIText");
			}
		}
	}
	
	public static PlayerThrustTurnScript ThrustTurnScript { get { return thrustTurnScript; } set { thrustTurnScript = value; ThrustInputRectUpdate(); } }
	
	private void DoThrust (float scale = 1f) {
		// Maps thrust 0..1 onto thruster size 0.4..1. Half thrust gives 0.4 + 0.6 * 0.5 = 0.7.
		thrusterScale = thrusterMinScale + (1f - thrusterMinScale) * scale;
		// The force is stored and applied in FixedUpdate with ForceMode.Force, so it is scaled by
		// the physics step, not the frame time.
		rigidbodyThrust = transform.up * thrust * scale;	// add in FixedUpdate()
	}

	// finger pos in screen space of touch anywhere on screen
	private void DoTurn (float x, float y) {
		Vector3 worldPos = transform.position;
		Vector3 screenPos = Camera.mainCamera.WorldToScreenPoint (worldPos);
		float deltaX = x - screenPos.x;
		float deltaY = y - screenPos.y;
		// Forward stays along +z and the up vector points at the target, so the ship's up axis,
		// which DoThrust pushes along, faces the finger.
		transform.rotation = Quaternion.LookRotation (new Vector3 (0f, 0f, 1f), new Vector3(deltaX, deltaY, 0f));
	}
	
	// finger pos relative to default aim direction of the ship
	private void DoTurnRelative (float aimX, float aimY) {
		// aimX and aimY are the -1..1 offsets from the thrust area. Only their direction matters.
		transform.rotation = Quaternion.LookRotation (new Vector3 (0f, 0f, 1f), new Vector3(aimX, aimY, 0f));
	}
	
	// -- fire bullets
    
	private void DoFire1 () {
		// A held beam keeps charging the existing object instead of spawning a new one each frame.
		if (beam1 != null) {
			beam1.FireCharge ();
		} else if (Bullet1 != null) {
			BulletScript bulletScript;				// optional script attached to the bullet
			bulletScript = Bullet1.GetComponent(typeof(BulletScript)) as BulletScript;
			// The cap is read from the prefab's script and counted against this slot's live
			// bullets. Bullets leave the list through DestroyingBullet.
			if (bulletScript != null && bulletScript.playerLimitMaxBulletsAtOnce > 0 && weaponSlot1.bulletList.Count >= bulletScript.playerLimitMaxBulletsAtOnce)
				return;
			
			// if a bomb set, check remaining bombs
			if (weaponSlot1.IsBomb ()) {
				// The bomb count goes down before spawning. With zero bombs the bomb slot does
				// nothing.
				if (numberOfBombs <= 0)
					return;
				numberOfBombs--;
			}
			GameObject bullet;
			bullet = Instantiate(Bullet1) as GameObject;
			if (bullet != null) {
				BulletScript bulletScript2;				// optional script attached to the bullet
				bulletScript2 = bullet.GetComponent(typeof(BulletScript)) as BulletScript;
				if (bulletScript2 != null) {
					if (bulletScript2.playerLimitMaxBulletsAtOnce > 0) {
						// Only capped bullets are tracked, which keeps the list limited to what
						// the cap needs.
						weaponSlot1.bulletList.Add (bulletScript2);
					}
					bulletScript2.CreatedBy(gameObject, true, false, false, true, false);	// is player, dies in a black hole, doesn't, doesn't die in a star, dies against nodestroy, doesn't die when shot by bullet
					if (bulletScript2.isBeam) {
						beam1 = bulletScript2;	// save it so we can fire/release
						beam1.FireCharge ();
					} else {
						// Non-beam bullets set the wait before the next auto-fire. A beam instead
						// stays held until released.
						fireNextTime1 = bulletScript2.autoFireTimeSeconds;
					}
				}
			}
		}
	}
	
	private void DoRelease1 () {
		if (beam1 != null) {
			beam1.FireRelease ();
			// After release the beam is no longer held, so the next press creates a new one.
			beam1 = null;	// on a release, we no longer hold this object, since it auto-destroys. so forget about it.
		}
	}
	
	private void DoFire2 () {
		if (beam2 != null) {
			beam2.FireCharge ();
		} else if (Bullet2 != null) {
			BulletScript bulletScript;				// optional script attached to the bullet
			bulletScript = Bullet2.GetComponent(typeof(BulletScript)) as BulletScript;
			if (bulletScript != null && bulletScript.playerLimitMaxBulletsAtOnce > 0 && weaponSlot2.bulletList.Count >= bulletScript.playerLimitMaxBulletsAtOnce)
				return;
			
			// if a bomb set, check remaining bombs
			if (weaponSlot2.IsBomb ()) {
				if (numberOfBombs <= 0)
					return;
				numberOfBombs--;
			}
			GameObject bullet;
			bullet = Instantiate(Bullet2) as GameObject;
			if (bullet != null) {
				BulletScript bulletScript2;				// optional script attached to the bullet
				bulletScript2 = bullet.GetComponent(typeof(BulletScript)) as BulletScript;
				if (bulletScript2 != null) {
					if (bulletScript2.playerLimitMaxBulletsAtOnce > 0) {
						weaponSlot2.bulletList.Add (bulletScript2);
					}
					bulletScript2.CreatedBy(gameObject, true, false, false, true, false);	// is player, dies in a black hole, doesn't, doesn't die in a star, dies against nodestroy, doesn't die when shot by bullet
					if (bulletScript2.isBeam) {
						beam2 = bulletScript2;	// save it so we can fire/release
						beam2.FireCharge ();
					} else {
						fireNextTime2 = bulletScript2.autoFireTimeSeconds;
					}
				}
			}
		}
	}
	
	private void DoRelease2 () {
		if (beam2 != null) {
			beam2.FireRelease ();
			beam2 = null;	// on a release, we no longer hold this object, since it auto-destroys. so forget about it.
		}
	}
	
	private void DoFire3 () {
		if (beam3 != null) {
			beam3.FireCharge ();
		} else if (Bullet3 != null) {
			BulletScript bulletScript;				// optional script attached to the bullet
			bulletScript = Bullet3.GetComponent(typeof(BulletScript)) as BulletScript;
			if (bulletScript != null && bulletScript.playerLimitMaxBulletsAtOnce > 0 && weaponSlot3.bulletList.Count >= bulletScript.playerLimitMaxBulletsAtOnce)
				return;
			
			// if a bomb set, check remaining bombs
			if (weaponSlot3.IsBomb ()) {
				if (numberOfBombs <= 0)
					return;
				numberOfBombs--;
			}
			GameObject bullet;
			bullet = Instantiate(Bullet3) as GameObject;
			if (bullet != null) {
				BulletScript bulletScript2;				// optional script attached to the bullet
				bulletScript2 = bullet.GetComponent(typeof(BulletScript)) as BulletScript;
				if (bulletScript2 != null) {
					if (bulletScript2.playerLimitMaxBulletsAtOnce > 0) {
						weaponSlot3.bulletList.Add (bulletScript2);
					}
					bulletScript2.CreatedBy(gameObject, true, false, false, true, false);	// is player, dies in a black hole, doesn't, doesn't die in a star, dies against nodestroy, doesn't die when shot by bullet
					if (bulletScript2.isBeam) {
						beam3 = bulletScript2;	// save it so we can fire/release
						beam3.FireCharge ();
					} else {
						fireNextTime3 = bulletScript2.autoFireTimeSeconds;
					}
				}
			}
		}
	}
	
	private void DoRelease3 () {
		if (beam3 != null) {
			beam3.FireRelease ();
			beam3 = null;	// on a release, we no longer hold this object, since it auto-destroys. so forget about it.
		}
	}
	
	private void DoFire4 () {
		if (beam4 != null) {
			beam4.FireCharge ();
		} else if (Bullet4 != null) {
			BulletScript bulletScript;				// optional script attached to the bullet
			bulletScript = Bullet4.GetComponent(typeof(BulletScript)) as BulletScript;
			if (bulletScript != null && bulletScript.playerLimitMaxBulletsAtOnce > 0 && weaponSlot4.bulletList.Count >= bulletScript.playerLimitMaxBulletsAtOnce)
				return;
			
			// if a bomb set, check remaining bombs
			if (weaponSlot4.IsBomb ()) {
				if (numberOfBombs <= 0)
					return;
				numberOfBombs--;
			}
			GameObject bullet;
			bullet = Instantiate(Bullet4) as GameObject;
			if (bullet != null) {
				BulletScript bulletScript2;				// optional script attached to the bullet
				bulletScript2 = bullet.GetComponent(typeof(BulletScript)) as BulletScript;
				if (bulletScript2 != null) {
					if (bulletScript2.playerLimitMaxBulletsAtOnce > 0) {
						weaponSlot4.bulletList.Add (bulletScript2);
					}
					bulletScript2.CreatedBy(gameObject, true, false, false, true, false);	// is player, dies in a black hole, doesn't, doesn't die in a star, dies against nodestroy, doesn't die when shot by bullet
					if (bulletScript2.isBeam) {
						beam4 = bulletScript2;	// save it so we can fire/release
						beam4.FireCharge ();
					} else {
						fireNextTime4 = bulletScript2.autoFireTimeSeconds;
					}
				}
			}
		}
	}
	
	private void DoRelease4 () {
		if (beam4 != null) {
			beam4.FireRelease ();
			beam4 = null;	// on a release, we no longer hold this object, since it auto-destroys. so forget about it.
		}
	}
	
	// -- shield activate

	private void DoShield () {
		// if the shield is down and it is not empty, put the shield up
		if (!shieldActive && shieldFraction > 0f) {
			shieldActive = true;
		}
	}

	private void DoReleaseShield () {
		// shield drains while up, and doesn't recharge. waits after being released for a while then recharges until full.
		if (shieldActive) {
			shieldActive = false;
			// Every release restarts the recharge delay, even if the shield was only up briefly.
			shieldChargeWaitSeconds = shieldChargeDelaySeconds;
		}
	}
	
	// called by a bullet before it is destroyed. this lets the player object know that any references to it in its structures need to be removed
	public void DestroyingBullet (BulletScript script) {
		// Only capped bullets were added to a list, so others are skipped. The script is removed
		// from whichever slot holds it, since it may have moved when slots were swapped.
		if (script.playerLimitMaxBulletsAtOnce > 0) {
			if (weaponSlot1.bulletList != null && weaponSlot1.bulletList.Contains (script))
				weaponSlot1.bulletList.Remove (script);
			if (weaponSlot2.bulletList != null && weaponSlot2.bulletList.Contains (script))
				weaponSlot2.bulletList.Remove (script);
			if (weaponSlot3.bulletList != null && weaponSlot3.bulletList.Contains (script))
				weaponSlot3.bulletList.Remove (script);
			if (weaponSlot4.bulletList != null && weaponSlot4.bulletList.Contains (script))
				weaponSlot4.bulletList.Remove (script);
		}
	}

	private void OnGUI () {
	}
}
