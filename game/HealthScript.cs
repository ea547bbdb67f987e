using UnityEngine;

/// <summary>
/// Tracks health, regeneration and collision damage for one object, and on death handles score,
/// effects, power-up drops and prop counts. Counters and the player reference are static, so they
/// are shared by every instance until NewLevelWasLoaded resets them.
/// </summary>
public class HealthScript : MonoBehaviour {
	
	public float health = 1.0f;													// the amount of current health
	public float healthRechargePerSecond = 0.0f;								// amount of health to recharge per second
	public AudioClip destroyedSFX = null;										// the sound effect to play when the object is destroyed
	public float destroyedSFXVolume = 1.0f;										// the volume to play the sound effect at
	public AudioClip hitWaterSFX = null;										// the sound effect to play when the object is destroyed by hitting water
	public float hitWaterSFXVolume = 1.0f;										// the volume to play the hit water sound effect at
	public bool onlyTakeDamageFromPlayer = true;								// the only the player should be able to cause damage to this health script
	public GameObject triggerInvincibleWhileTriggerActive = null;				// if this trigger is activated, this object is invincible
	public int score = 200;														// points the player gets when this object is destroyed
	public float collisionDamageAboveThisSpeed = 0.0f;							// collision damage above this speed
	public float collisionDamageSpeedScalar = 0.0f;								// scalar of how much damage to take for each extra speed above the threshold
	public float collisionDamageMaximumDamage = 0.0f;							// maximum amount of damage to take in one collision
	public float collisionMinimumHealthFromDamage = 0.0f;						// a collision shouldn't destroy the enemy health to below when they had this amount of health
	public GameObject createExplosionWhenDestroyed = null;						// if not null, creates an explosion GameObject when destroyed
	public GameObject createExplosionWhenHitWater = null;						// if not null, creates an explosion GameObject when destroyed by hitting water
	public GameObject showThisWhenDestroyed = null;								// if not null, will toggle visibility on this GameObject when destroyed
	public bool destroyAllParentAndChildHealthScripts = false;					// destroy all health scripts found on the parents and children of this gameobject too
	public GameObject healthBar = null;											// if not null, the health bar prefab to spawn when this object is created
	private GameObject healthBarObject = null;									// the health bar object that is spawned when this object is created
	public GameObject HealthBarObject { get { return healthBarObject; } }		// the health object, do not set manually
	public GameObject scoreTextStyle = null;									// the prefab to spawn to show the score being generated
	/// <summary>
	/// Sized one past NumberOfTypes so that indexing by any enum value, NumberOfTypes included,
	/// stays in range.
	/// </summary>
	private static int[] powerUpClassCount = new int[(int)PowerUpShipClass.NumberOfTypes + 1];	// a count of the number of power up classes that have been destroyed so far
	public PowerUpShipClass powerUpClass = PowerUpShipClass.Default;			// this health script is worth this amount towards the number of destroyed power up class type
	public GameObject powerUpObject = null;										// the power up object to spawn when the power up class type count is met
	public int powerUpNumberToDestroy = 5;										// the number of enemies of this class that must be destroyed before the power up object is spawned
	
	// Prop breakdown
	private static int[] propTypeRemaining = new int[(int)PropType.NumberOfTypes + 1];	// a count of all the props remaining
	/// <summary>
	/// Counts are static and survive across objects; they only go back to zero through
	/// NewLevelWasLoaded.
	/// </summary>
	public static int GetPropTypeRemaining(PropType propType) { return propTypeRemaining[(int)propType]; }
	private static int[] propTypeDestroyed = new int[(int)PropType.NumberOfTypes + 1];	// a count of all the props destroyed
	public static int GetPropTypeDestroyed(PropType propType) { return propTypeDestroyed[(int)propType]; }
	public PropType propType = PropType.None;		// this object counts towards the prop type
	/// <summary>
	/// Guards against counting an object twice, and makes OnDestroy undo the count only for objects
	/// that Start counted.
	/// </summary>
	private bool propTypeAdded = false;				// the prop type has been added
	
	// Global cache
	private static HealthScript playerHealthScript = null;						// a reference to the player health script
	public static HealthScript PlayerHealthScript { get { return playerHealthScript; } }
	private bool isPlayer = false;												// is this the player health script
	private float startHealth = 0;												// the amount of health at the start of the game
	/// <summary>
	/// Falls back to 1 when start health is zero or negative, so the health bar never divides by
	/// zero.
	/// </summary>
	public float HealthFraction { get { return startHealth > 0 ? (health / startHealth) : 1.0f; } } // returns the health as a fraction of 0-1, represents how damaged this object is
	private static int playerBoundaryLayer = -1;								// the layer used for player boundaries
	private static int waterLayer = -1;											// the layer used for water
	
// MONOBEHAVIOUR METHODS
	
	public static void NewLevelWasLoaded() {
		// zero the power up count
		for (int i = 0; i < (int)PowerUpShipClass.NumberOfTypes; ++i) {
			// The loop stops before NumberOfTypes, so that last slot is never cleared.
			powerUpClassCount[i] = 0;
		}
		// zero the prop breakdown count
		for (int i = 0; i < (int)PropType.NumberOfTypes; ++i) {
			// A None prop is also counted here, in slot 0.
			propTypeRemaining[i] = 0;
			propTypeDestroyed[i] = 0;
		}
		// clear the cached references
		playerHealthScript = null;
	}
	
	// Use this for initialization
	void Start () {
		// Test if this is the player's health script
		PlayerScript playerScript = GetComponent(typeof(PlayerScript)) as PlayerScript;
		// Only the object that also carries a PlayerScript becomes the cached player; the last one
		// to start wins.
		if (playerScript != null) {
			isPlayer = true;
			playerHealthScript = this; // cache the fact that this is the player
		}
		// Find the layer of the player boundary
		if (playerBoundaryLayer == -1) {
			// Layer lookups are cached statically; NameToLayer returns -1 for a missing layer, so
			// the lookup repeats on every Start until that layer exists.
			playerBoundaryLayer = LayerMask.NameToLayer("Player Boundary");
		}
		// Find the layer of the water
		if (waterLayer == -1) {
			waterLayer = LayerMask.NameToLayer("Water");
		}
		// remember the start health, calculate healthy percentage from this
		startHealth = health;
		// add this object to the prop type count
		if (!propTypeAdded) {
			propTypeAdded = true;
			propTypeRemaining[(int)propType]++;
		}
		// create the health bar
		if (healthBar != null) {
			// The bar is spawned as a separate object, so OnDestroy must remove it explicitly.
			healthBarObject = Instantiate(healthBar) as GameObject;
			if (healthBarObject != null) {
				// bind to this health script
				HealthBarScript healthBarScript = healthBarObject.GetComponentInChildren(typeof(HealthBarScript)) as HealthBarScript;
				if (healthBarScript != null) {
					healthBarScript.SetHealthScript(this);
				} else {
					Debug.LogError("HealthScript " + name + " assigned a healthBar " + healthBar.name + " which does not contain a HealthBarScript in its children");
				}
			}
		}
	}
	
	// OnDestroy is called when the object is destroyed, for example when a level is quit
	void OnDestroy() {
		// remove one from the prop breakdown
		if (propTypeAdded) {
			propTypeAdded = false;
			// This runs on any destruction, level unload included, so those objects also count as
			// destroyed.
			propTypeRemaining[(int)propType]--;
			propTypeDestroyed[(int)propType]++;
		}
		// destroy the health bar object
		if (healthBarObject != null) {
			Destroy(healthBarObject);
			healthBarObject = null;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// if health regeneration is on
		if (health > 0 && healthRechargePerSecond > 0) {
			// Regeneration stops once health reaches zero, so a dead player does not heal back.
			// Example: 2 per second at 30 fps adds about 0.067 per frame.
			health += healthRechargePerSecond * Time.deltaTime;
			// cap
			if (health > startHealth) health = startHealth;
		}
	}
	
	// 1. TAKE DAMAGE

	// SetVisibilityRecursively sets the visibility of a GameObject and any child game objects
	public static void SetVisibilityRecursively(GameObject obj, bool visible) {
		// Colliders are toggled with the visuals, so hidden objects also stop colliding.
		if (obj.renderer != null) {
			obj.renderer.enabled = visible;
		}
		if (obj.guiText != null) {
			obj.guiText.enabled = visible;
		}
		if (obj.guiTexture != null) {
			obj.guiTexture.enabled = visible;
		}
		if (obj.collider != null) {
			obj.collider.enabled = visible;
		}
		for (int i = 0; i < obj.transform.childCount; ++i) {
			SetVisibilityRecursively(obj.transform.GetChild(i).gameObject, visible);
		}
	}
	
	// TakeDamage takes a specified amount of damage from a specified shooter
	public bool TakeDamage(float damage, bool fromPlayer, bool hitWater) {
		// if we only want to take damage from player fired objects and this is not the case, return
		if (onlyTakeDamageFromPlayer && fromPlayer == false) return false;
		// if this is the player and the player is invulnerable, return
		if (isPlayer && PlayerScript.PlayerObjectScript != null && PlayerScript.PlayerObjectScript.IsInvulnerable) return false;
		// if this is the player and the player has a shield, return
		if (isPlayer && PlayerScript.PlayerObjectScript != null && PlayerScript.PlayerObjectScript.ShieldIsUp) return false;
		// if this script needs to be invincible while a trigger is active, and that trigger is active, return
		if (triggerInvincibleWhileTriggerActive != null) {
			// The trigger object is looked up on every hit rather than cached, so a swapped
			// trigger is picked up immediately.
			TriggerScript triggerScript = triggerInvincibleWhileTriggerActive.GetComponent(typeof(TriggerScript)) as TriggerScript;
			if (triggerScript != null && triggerScript.triggerActivated) {
				// this health script is invincible while the trigger is active, so return
				return false;
			}
		}
		// the damage is taken, subtract the damage from the health
		float healthBefore = health;
		health -= damage;
		// if the health has just dropped to <= 0, destroy this object; a second hit in the same
		// frame, before the destroy takes effect, finds it already there
		if (healthBefore > 0 && health <= 0) {
			if (destroyAllParentAndChildHealthScripts) {
				// look for the parent through the transforms
				Transform movingParent = transform;
				// Climbs to the root transform, so the whole hierarchy under the root is
				// destroyed, not only this branch.
				while (movingParent != null && movingParent.parent != null) {
					// go up a level
					movingParent = movingParent.parent;
				}
				// forever destroy all game objects using health scripts below this transform
				DestroyMeRecursively(movingParent.gameObject, fromPlayer, hitWater);
			} else {
				DestroyMe(fromPlayer, hitWater);
			}
		}
		// the damage was taken by this game object
		return true;
	}

	// DestroyMeRecursively searches for game objects carrying HealthScripts and destroys them
	public static void DestroyMeRecursively(GameObject go, bool fromPlayer, bool hitWater) {
		// search through all the children
		for (int i = 0; i < go.transform.childCount; ++i) {
			// Children go first, so each child's effects and score happen before its ancestors'.
			GameObject childObj = go.transform.GetChild(i).gameObject;
			DestroyMeRecursively(childObj, fromPlayer, hitWater);
		}
		
		HealthScript healthScript = go.GetComponent(typeof(HealthScript)) as HealthScript;
		if (healthScript != null) {
			healthScript.DestroyMe(fromPlayer, hitWater);
		}
	}
	
	// DestroyMe actually destroys the current object
	public void DestroyMe(bool fromPlayer, bool hitWater) {
		// Cleared before the effects run, so a later hit on this object no longer triggers the
		// whole-hierarchy destroy again.
		destroyAllParentAndChildHealthScripts = false; // this object is becoming destroyed right now, so this setting is no longer valid
		// look for the parent through the transforms
		Transform movingParent = transform;
		AITurretScript aiTurretScript = null;
		// Searches upward for a turret; if one is found, the turret's own object is destroyed
		// instead of just this part.
		while (movingParent != null) {
			// test for ai turret on this transform
			aiTurretScript = movingParent.GetComponent(typeof(AITurretScript)) as AITurretScript;
			if (aiTurretScript != null) {
				break; // we found the turret, so we break
			}
			// go up a level
			movingParent = movingParent.parent;
		}
		// if there is no ai turret script, only this object is destroyed
		if (aiTurretScript == null || movingParent == null) {
			movingParent = transform;
		}
		// add the flying score
		if (fromPlayer) {
			// Score is only awarded for kills credited to the player; collision and water deaths
			// give nothing.
			ScoreScript.AddFlyingScore(score, gameObject, scoreTextStyle);
		}
		// if hitwater has happened
		if (hitWater) {
			// play destroyed sfx
			if (hitWaterSFX != null) {
				AudioSource.PlayClipAtPoint(hitWaterSFX, transform.position, hitWaterSFXVolume);
			}
			// create explosion if desired
			if (createExplosionWhenHitWater != null) {
				GameObject newObject = Instantiate(createExplosionWhenHitWater) as GameObject;
				if (newObject != null) {
					newObject.transform.position = transform.position;
				}				
			}
		} else {
			// play destroyed sfx
			if (destroyedSFX != null) {
				AudioSource.PlayClipAtPoint(destroyedSFX, transform.position, destroyedSFXVolume);
			}
			// create explosion if desired
			if (createExplosionWhenDestroyed != null) {
				GameObject newObject = Instantiate(createExplosionWhenDestroyed) as GameObject;
				if (newObject != null) {
					newObject.transform.position = transform.position;
				}				
			}
			// show object if desired
			if (showThisWhenDestroyed != null) {
				// The destruction effects happen for either death type, but the reveal object is
				// shown only on a non-water death.
				SetVisibilityRecursively(showThisWhenDestroyed, true);
			}
		}
		// call the turret script to destroy the turret stuff
		if (fromPlayer) {
			if (aiTurretScript != null) {
				aiTurretScript.DestroyedByPlayer(transform.position);
			}
			// add this power up class to the count
			powerUpClassCount[(int)powerUpClass]++;
			// if the power up class count is >= the required amount, display the power up
			if (powerUpClassCount[(int)powerUpClass] >= powerUpNumberToDestroy) {
				powerUpClassCount[(int)powerUpClass] = 0; // reset the count
				if (powerUpObject != null) {
					GameObject newObject = Instantiate(powerUpObject) as GameObject;
					if (newObject != null) {
						newObject.transform.position = transform.position;
					}	
				}
			}
		}
		// if this is the player object, set its health back, and tell the game the player has died
		if (isPlayer && PlayerScript.PlayerObjectScript != null) {
			// The player object is never destroyed; it is refilled to full health and told it
			// died.
			health = startHealth;
			PlayerScript.PlayerObjectScript.Died();
		} else { // in any other case
			// destroy the topmost object
			Destroy(movingParent.gameObject);
		}
	}
	
	// 2. COLLISIONS
	// CollisionEnter deals with collisions of objects
	void OnCollisionEnter(Collision collision) {
		// if this is the player, and the object collided with is a player boundary, exit immediately
		if (isPlayer) {
			// Contact with a boundary wall never hurts the player.
			if (collision.collider.gameObject.layer == playerBoundaryLayer) {
				return;
			}
		}

		// check if the object collided with belongs to the water
		if (collision.collider.gameObject.layer == waterLayer && !isPlayer) {

			// cause damage, kill it instantly
			float colDamage = health;
			// Passes current health as damage, which takes health to exactly zero. Only
			// player-sourced damage counts when onlyTakeDamageFromPlayer is set, so water kills
			// are ignored for such objects.
			TakeDamage(colDamage, false, true);
		} else {
		
			// check if the object we ran into has the CollisionDamageScript
			CollisionDamageScript collisionDamageScript = collision.collider.gameObject.GetComponent(typeof(CollisionDamageScript)) as CollisionDamageScript;
			if (collisionDamageScript != null) {
				// if there is a player respawn point
				if (collisionDamageScript.playerRespawnPoint != null) {
					// The respawn override is set only around the TakeDamage call, so a death from
					// this hit respawns the player at the given point.
					PlayerScript.PlayerObjectScript.SetOverrideRespawnPosition(collisionDamageScript.playerRespawnPoint.transform.position);
				}
				// cause the assigned amount of damage
				float colDamage = collisionDamageScript.damageToCause;
				TakeDamage(colDamage, false, false);
				// if there is a player respawn point
				if (collisionDamageScript.playerRespawnPoint != null) {
					PlayerScript.PlayerObjectScript.ClearOverrideRespawnPosition();
				}
			} else { // otherwise calculate damage based on speed collision
				// calculate damage by relative collision speed
				float collisionRelativeSpeed = collision.relativeVelocity.magnitude;
				// A hit at or below the threshold speed does no damage. Example: threshold 5,
				// scalar 2, speed 8 gives 6 damage before the caps.
				if (collisionRelativeSpeed > collisionDamageAboveThisSpeed) {
					// calculate how much damage we do
					float colDamage = (collisionRelativeSpeed - collisionDamageAboveThisSpeed) * collisionDamageSpeedScalar; 
					// cap
					if (colDamage > collisionDamageMaximumDamage) colDamage = collisionDamageMaximumDamage;
					// cap if needed
					if (collisionMinimumHealthFromDamage > 0 && health > collisionMinimumHealthFromDamage && (colDamage > health - collisionMinimumHealthFromDamage)) {
						// Keeps a collision from taking health below the floor, unless health is
						// already at or below it. Example: health 10 and floor 3 with a computed
						// damage of 12 gives damage 7.
						colDamage = health - collisionMinimumHealthFromDamage;
					}
					// cause the damage
					TakeDamage(colDamage, false, false);
				}
			}
		}
	}
	
// ENUMS
	public enum PowerUpShipClass {Default, Mother, UFO, Fighter, Abductor, Spectre, Bomber, Scout, Unknown1, Unknown2, Unknown3, Unknown4, Unknown5, NumberOfTypes};

	public enum PropType {None, Barrel1, Barrel2, Crate1, Crate2, Unknown1, Unknown2, NumberOfTypes};

}
