/*
 * Drives projectiles of three kinds: plain rigidbody bullets that bounce and expire, homing
 * missiles that steer toward a target, and beams that charge, then cast a ray every frame and
 * stretch their effect children to the hit point. A shooter calls CreatedBy right after spawning;
 * it sets layers, collision exclusions, position, velocity, spread clones and beam parts. Update
 * then does steering, beam work and lifetime, and OnCollisionEnter does damage and decides between
 * bouncing and dying. Both paths end in DestroyBullet, which hides the bullet and delays
 * destruction for trails and sounds. Layer indices sit in static fields shared by every bullet and
 * are resolved on the first CreatedBy call.
 */
using UnityEngine;

public class BulletScript : MonoBehaviour {
    public float autoFireTimeSeconds = 9999f;

    /// <summary>
    /// Update spawns this prefab at the bullet's position when lifeCurrentSeconds reaches
    /// lifeTimeSeconds. Beams overwrite lifeTimeSeconds with 99999 and end themselves by setting it
    /// to 0.
    /// </summary>
    public GameObject createWhenLifeTimeExpires = null;
    public float lifeTimeSeconds = 5;

    /// <summary>
    /// CreatedBy sets the starting velocity to the creator's up vector times speed. When
    /// gainParentVelocity is set and the creator has a rigidbody, the creator's own velocity is
    /// added.
    /// </summary>
    public float speed = 2;
    public bool gainParentVelocity = true;
    /// <summary>
    /// OnCollisionEnter counts collisions and destroys the bullet once the count passes this value.
    /// With 0 the first collision destroys it; with 2 it bounces twice and dies on the third.
    /// </summary>
    public int lifeMaxBounces = 0;

    /// <summary>
    /// Normal bullets deal this once per hit. A beam spreads it over its firing time, so a target
    /// hit through the whole burst takes about this much in total.
    /// </summary>
    public float damage = 1;

    /// <summary>
    /// Spawned at the bullet's position when a non-water hit destroys it; the water variant below
    /// replaces it when the collider is on the Water layer.
    /// </summary>
    public GameObject createExplosionWhenDestroyed = null;
    public GameObject createExplosionWhenHitWater = null;

    /// <summary>
    /// Copies the creator's rotation at spawn and makes Update turn the bullet to face its
    /// velocity. CreatedBy forces this on for beams.
    /// </summary>
    public bool gainParentRotation = false;
    /// <summary>
    /// Distance along the creator's up axis where the bullet appears. Beams reuse it every frame as
    /// the beam's start point.
    /// </summary>
    public float gainCreationOffset = 0;

    /// <summary>
    /// When set, CreatedBy excludes collisions between all enabled colliders of the player's
    /// hierarchy and this bullet.
    /// </summary>
    public bool dontCollideWithPlayer = false;

    /// <summary>
    /// Puts AI bullets on the Bullet AI Shootable layer. That layer, unlike Bullet AI, is not set
    /// to ignore the Bullet Player layer, and player beams leave it in their raycast mask.
    /// </summary>
    public bool canBeShotByPlayer = false;

    /// <summary>
    /// Spread shot: the count of bullets fanned evenly across multiAngleInDegrees around the
    /// creator's facing. With 3 bullets and 90 degrees the angles are -45, 0 and +45.
    /// </summary>
    public int multiNumberOfBullets = 1;
    public float multiAngleInDegrees = 90;

    /// <summary>
    /// Only a value above 0 on a player-fired bullet makes it report its destruction to
    /// PlayerScript.
    /// </summary>
    public int playerLimitMaxBulletsAtOnce = -1;
    /// <summary>
    /// Keeps the report to PlayerScript to a single call, since DestroyBullet and OnDestroy both
    /// make it.
    /// </summary>
    private bool toldPlayerDestroyingBullet = false;

    /// <summary>
    /// Homing turns the rigidbody velocity about the z axis, so steering happens only in the XY
    /// plane.
    /// </summary>
    public bool isHomingMissile = false;
    public float homingTurnDegreesPerSecond = 360;
    public float homingMaxRange = 100;
    /// <summary>
    /// Largest angle in degrees between the velocity and the direction to a target for that target
    /// to be kept or scored.
    /// </summary>
    public float homingMaxAngle = 180;
    /// <summary>
    /// Re-searched every frame while null. It is dropped when it goes out of range or angle.
    /// </summary>
    private GameObject homingTarget = null;

    public bool isBeam = false;
    /// <summary>
    /// An AI beam charges for this long, then releases by itself. It then fires for
    /// beamAIFireTimeSeconds whatever the charge was.
    /// </summary>
    public float beamAIChargeTimeSeconds = 2;
    public float beamAIFireTimeSeconds = 2;
    public float beamMaxRange = 10;
    /// <summary>
    /// A player beam must be charged at least this long to fire. It then fires as long as it was
    /// charged, capped at beamPlayerMaxFireTimeSeconds.
    /// </summary>
    public float beamPlayerMinChargeToFireTimeSeconds = 3;
    public float beamPlayerMaxFireTimeSeconds = 5;
    /// <summary>
    /// Child effect parts found by name in CreatedBy. Each offset is the part's distance along the
    /// beam from the beam's start (charge and start parts), its end (hit parts) or its middle
    /// (beam1).
    /// </summary>
    private Transform beamChargeUpEffect = null;
    private float beamChargeUpEffectOffset = 0;
    private float beamChargeUpTimeSeconds = 0;
    private Transform beamChargeContinuousEffect = null;
    private float beamChargeContinuousEffectOffset = 0;
    private Transform beamStartEffect = null;
    private float beamStartEffectOffset = 0;
    private Transform beamStartEffect2 = null;
    private float beamStartEffect2Offset = 0;
    private Transform beamEndEffect = null;
    private float beamEndEffectOffset = 0;
    private Transform beamEndEffect2 = null;
    private float beamEndEffect2Offset = 0;
    private Transform beamBeamEffect = null;
    private float beamBeamEffectOffset = 0;
    /// <summary>
    /// The beam1 child's original local y scale, and the span between the lowest and highest parts,
    /// are the baseline that Update stretches from.
    /// </summary>
    private float beamOriginalYScale = 1;
    private float beamOriginalYSize = 1;
    /// <summary>
    /// Taken off both the actual and the original length before dividing, so the stretch ratio is
    /// measured on the length minus this margin.
    /// </summary>
    private const float beamFudgeYSize = 0.1f;
    /// <summary>
    /// Update re-anchors the beam to this object every frame. When it becomes null, or its turret
    /// reports IsHiddenAtEndOfAnimation, the beam is ended.
    /// </summary>
    private GameObject beamCreator = null;
    private AITurretScript beamCreatorTurretScript = null;
    /// <summary>
    /// A beam starts charging, and FireRelease may switch it to firing. beamIsFiringTime counts
    /// down the burst, and beamTotalFiringTime keeps its full length for splitting the damage.
    /// </summary>
    private bool beamIsCharging = false;
    private float beamIsChargingTime = 0;
    private bool beamIsFiring = false;
    private float beamIsFiringTime = 0;
    private float beamTotalFiringTime = 0;

    public AudioClip createSFX = null;
    public float createSFXVolume = 1;
    public int createSFXPriority = 256;

    public AudioClip hitSFX = null;
    public float hitSFXVolume = 1;
    public int hitSFXPriority = 256;

    public AudioClip hitWaterSFX = null;
    public float hitWaterSFXVolume = 1;
    public int hitWaterSFXPriority = 256;

    public AudioClip bounceSFX = null;
    public float bounceSFXVolume = 1;
    public int bounceSFXPriority = 256;

    /// <summary>
    /// -1 means the layer has not yet been resolved. These are shared by all bullets, so the global
    /// layer-collision settings in CreatedBy are applied only once per layer.
    /// </summary>
    static int bulletPlayerLayer = -1;
    static int bulletAILayer = -1;
    static int bulletAIShootableLayer = -1;
    static int bulletAIIgnoreLayer = -1;
    static int alienTechShipLayer = -1;
    static int bulletHumanLayer = -1;
    static int bulletHumanIgnoreLayer = -1;
    static int ignoreRaycastLayer = -1;
    static int playerBoundaryLayer = -1;
    static int waterLayer = -1;
    /// <summary>
    /// lifeTimeExpired stops the lifetime branch from running again while the hidden bullet waits
    /// out its delayed destroy.
    /// </summary>
    private float lifeCurrentSeconds = 0;
    private bool lifeTimeExpired = false;
    private int lifeCurrentBounces = 0;
    /// <summary>
    /// These are set by CreatedBy. They choose the layer, the homing search, the damage attribution
    /// and the beam's raycast mask.
    /// </summary>
    private bool fromPlayer = false;
    private bool fromHuman = false;
    private bool canAttackPlayer = true;
    private bool canAttackAIEnemies = true;
    private bool canAttackAIHumans = true;

    // Use this for initialization
    void Start () {
        if (gameObject.audio == null) {
            // this shouldn't happen...
            gameObject.AddComponent<AudioSource>();
            if (gameObject.audio == null) {
                Debug.Log("Failed to create AudioSource component for " + gameObject.name);
            }
        }
    }

    /// <summary>
    /// Covers destruction that does not go through DestroyBullet. The flag check skips the report
    /// when DestroyBullet already made it before its delayed Destroy.
    /// </summary>
    void OnDestroy() {
        if (fromPlayer && playerLimitMaxBulletsAtOnce > 0 && PlayerScript.PlayerObjectScript != null && toldPlayerDestroyingBullet == false) {
            toldPlayerDestroyingBullet = true;
            PlayerScript.PlayerObjectScript.DestroyingBullet(this);
        }
    }

    /// <summary>
    /// Climbs both objects to their root transforms and excludes collisions between every enabled
    /// collider pair of the two hierarchies. A bullet with 2 colliders and a creator with 5 gets 10
    /// exclusions. Colliders disabled at call time are skipped and stay unaffected. A null argument
    /// does nothing.
    /// </summary>
    public static void IgnoreCollisions(GameObject obj, GameObject bullet) {
        if (obj != null && bullet != null) {
            Transform topLevelParentBullet = bullet.transform;
            while (topLevelParentBullet.parent != null) {
                topLevelParentBullet = topLevelParentBullet.parent;
            }
            Collider[] bulletColliders = topLevelParentBullet.GetComponentsInChildren<Collider>();

            if (bulletColliders != null && bulletColliders.Length > 0) {
                foreach (Collider bulletCollider in bulletColliders) {
                    if (bulletCollider.enabled) {
                        Transform topLevelParentCreator = obj.transform;
                        while (topLevelParentCreator.parent != null) {
                            topLevelParentCreator = topLevelParentCreator.parent;
                        }
                        Collider[] creatorColliders = topLevelParentCreator.GetComponentsInChildren<Collider>();

                        if (creatorColliders != null && creatorColliders.Length > 0) {
                            foreach (Collider creatorCollider in creatorColliders) {
                                if (creatorCollider.enabled) {
                                    Physics.IgnoreCollision(creatorCollider, bulletCollider);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Hides or shows an object and everything under it. It toggles renderers and GUI elements,
    /// disables colliders so a hidden bullet stops colliding, and freezes rigidbodies. It also
    /// follows a HealthScript's separate health bar object, which may not be a child.
    /// </summary>
    static void SetVisibilityRecursively(GameObject obj, bool visible) {
        MeshRenderer meshRenderer = obj.GetComponent(typeof(MeshRenderer)) as MeshRenderer;
        if (meshRenderer != null) {
            meshRenderer.enabled = visible;
        }
        if (obj.guiText != null) {
            obj.guiText.enabled = visible;
        }
        if (obj.guiTexture != null) {
            obj.guiTexture.enabled = visible;
        }
        // this is required to make the halo disappear too, apparently
        Component halo = obj.GetComponent("Halo");
        // Unlike the other steps, this deactivates the whole object, and Update and collision
        // callbacks then stop on it.
        if (halo != null) {
            obj.active = visible;
        }
        if (obj.collider != null) {
            obj.collider.enabled = visible;
        }
        if (obj.rigidbody != null) {
            obj.rigidbody.constraints = visible ? RigidbodyConstraints.None : RigidbodyConstraints.FreezeAll;
        }
        // hit health bars
        HealthScript hitScript = obj.GetComponent(typeof(HealthScript)) as HealthScript;
        if (hitScript != null) {
            if (hitScript.HealthBarObject != null) {
                SetVisibilityRecursively(hitScript.HealthBarObject, visible);
            }
        }
        int childCount = obj.transform.childCount;
        for (int i = 0; i < childCount; i++) {
            SetVisibilityRecursively(obj.transform.GetChild(i).gameObject, visible);
        }
    }
    
    /// <summary>
    /// Reports to the player first, then hides the bullet and delays the real Destroy. The delay is
    /// the longest child trail time, or the current clip's full length when it is playing,
    /// whichever is larger. With a 0.5 s trail and a playing 1.2 s clip it waits 1.2 s, so the
    /// trail can fade and the sound finish.
    /// </summary>
    private void DestroyBullet() {
        if (fromPlayer && playerLimitMaxBulletsAtOnce > 0 && PlayerScript.PlayerObjectScript != null && toldPlayerDestroyingBullet == false) {
            toldPlayerDestroyingBullet = true;
            PlayerScript.PlayerObjectScript.DestroyingBullet(this);
        }

        float timeToWaitBeforeDestroyingObject = 0;

        TrailRenderer[] trails = gameObject.GetComponentsInChildren<TrailRenderer>();
        foreach (TrailRenderer trail in trails) {
            if (trail.time > timeToWaitBeforeDestroyingObject) {
                timeToWaitBeforeDestroyingObject = trail.time;
            }
        }

        if (gameObject.audio != null && gameObject.audio.isPlaying && gameObject.audio.clip != null) {
            if (gameObject.audio.clip.length > timeToWaitBeforeDestroyingObject) {
                timeToWaitBeforeDestroyingObject = gameObject.audio.clip.length;
            }
        }

        SetVisibilityRecursively(gameObject, false);

        if (timeToWaitBeforeDestroyingObject > 0) {
            Destroy(gameObject, timeToWaitBeforeDestroyingObject);
        } else {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Must be called once right after the bullet is spawned; Update, collisions and the beam
    /// raycast depend on the layers and flags set here. The layer blocks run in this order because
    /// later blocks pass layers resolved by earlier ones to IgnoreLayerCollision. Those are global
    /// physics settings and are applied once, when each layer is first resolved.
    /// </summary>
    public void CreatedBy(GameObject creator, bool byPlayer, bool byHuman, bool canAttackPlayer, bool canAttackAIEnemies, bool canAttackAIHumans) {
        if (playerBoundaryLayer == -1) {
            playerBoundaryLayer = LayerMask.NameToLayer("Player Boundary");
        }
        if (bulletPlayerLayer == -1) {
            bulletPlayerLayer = LayerMask.NameToLayer("Bullet Player");
            Physics.IgnoreLayerCollision (bulletPlayerLayer, bulletPlayerLayer, true);
            Physics.IgnoreLayerCollision (bulletPlayerLayer, playerBoundaryLayer, true);
        }
        if (bulletAIIgnoreLayer == -1) {
            bulletAIIgnoreLayer = LayerMask.NameToLayer("Bullet AI Ignore");
        }
        if (alienTechShipLayer == -1) {
            alienTechShipLayer = LayerMask.NameToLayer("Alien Tech Ship");
        }
        if (bulletAILayer == -1) {
            bulletAILayer = LayerMask.NameToLayer("Bullet AI");
            Physics.IgnoreLayerCollision (bulletAILayer, bulletAILayer, true);
            Physics.IgnoreLayerCollision (bulletAILayer, bulletPlayerLayer, true);
            Physics.IgnoreLayerCollision (bulletAILayer, bulletAIIgnoreLayer, true);
            Physics.IgnoreLayerCollision (bulletAILayer, alienTechShipLayer, true);
            Physics.IgnoreLayerCollision (bulletAILayer, playerBoundaryLayer, true);
        }
        if (bulletAIShootableLayer == -1) {
            bulletAIShootableLayer = LayerMask.NameToLayer("Bullet AI Shootable");
            Physics.IgnoreLayerCollision (bulletAIShootableLayer, bulletAIShootableLayer, true);
            Physics.IgnoreLayerCollision (bulletAIShootableLayer, bulletAILayer, true);
            Physics.IgnoreLayerCollision (bulletAIShootableLayer, bulletAIIgnoreLayer, true);
            Physics.IgnoreLayerCollision (bulletAIShootableLayer, alienTechShipLayer, true);
            Physics.IgnoreLayerCollision (bulletAIShootableLayer, playerBoundaryLayer, true);
        }
        if (bulletHumanIgnoreLayer == -1) {
            bulletHumanIgnoreLayer = LayerMask.NameToLayer("Bullet Human Ignore");
        }
        if (bulletHumanLayer == -1) {
            bulletHumanLayer = LayerMask.NameToLayer("Bullet Human");
            Physics.IgnoreLayerCollision (bulletHumanLayer, bulletHumanLayer, true);
            Physics.IgnoreLayerCollision (bulletHumanLayer, bulletAILayer, true);
            Physics.IgnoreLayerCollision (bulletHumanLayer, bulletAIShootableLayer, true);
            Physics.IgnoreLayerCollision (bulletHumanLayer, bulletPlayerLayer, true);
            Physics.IgnoreLayerCollision (bulletHumanLayer, bulletHumanIgnoreLayer, true);
            Physics.IgnoreLayerCollision (bulletHumanLayer, playerBoundaryLayer, true);
        }
        if (ignoreRaycastLayer == -1) {
            ignoreRaycastLayer = LayerMask.NameToLayer("Ignore Raycast");
        }
        if (waterLayer == -1) {
            waterLayer = LayerMask.NameToLayer("Water");
        }

        // Player takes precedence over human, and human over AI, when more than one flag is set.
        if (byPlayer) {
            gameObject.layer = bulletPlayerLayer;
        } else if (byHuman) {
            gameObject.layer = bulletHumanLayer;
        } else {
            gameObject.layer = canBeShotByPlayer ? bulletAIShootableLayer : bulletAILayer;
        }

        if (dontCollideWithPlayer) {
            IgnoreCollisions(PlayerScript.PlayerObject, gameObject);
        }

        // Each beam part found is deactivated, and the world y position of each is compared to
        // find the lowest and highest. These are read before the bullet is moved or rotated below,
        // so the differences are distances along the prefab's own y axis.
        if (isBeam) {
            bool beamPartsInited = false;
            float beamMinOffset = 0;
            float beamMaxOffset = 0;

            beamChargeUpEffect = gameObject.transform.Find("beam_charge_up");
            if (beamChargeUpEffect != null) {
                beamChargeUpEffect.gameObject.active = false;
                beamChargeUpEffectOffset = beamChargeUpEffect.transform.position.y;
                if (!beamPartsInited) {
                    beamPartsInited = true;
                    beamMinOffset = beamChargeUpEffectOffset;
                    beamMaxOffset = beamChargeUpEffectOffset;
                } else if (beamChargeUpEffectOffset < beamMinOffset) {
                    beamMinOffset = beamChargeUpEffectOffset;
                } else if (beamChargeUpEffectOffset > beamMaxOffset) {
                    beamMaxOffset = beamChargeUpEffectOffset;
                }

                AnimatedTextureExtendedUV animatedTexture = beamChargeUpEffect.GetComponent(typeof(AnimatedTextureExtendedUV)) as AnimatedTextureExtendedUV;
                if (animatedTexture != null) {
                    // The charge-up animation's length in seconds is its cell count divided by its
                    // frame rate. 16 cells at 8 fps gives 2 s, after which the continuous charge
                    // effect takes over.
                    beamChargeUpTimeSeconds = (float)animatedTexture.totalCells / animatedTexture.fps;
                }
            }

            beamChargeContinuousEffect = gameObject.transform.Find("beam_charge_up_continuous");
            if (beamChargeContinuousEffect != null) {
                beamChargeContinuousEffect.gameObject.active = false;
                beamChargeContinuousEffectOffset = beamChargeContinuousEffect.transform.position.y;
                if (!beamPartsInited) {
                    beamPartsInited = true;
                    beamMinOffset = beamChargeContinuousEffectOffset;
                    beamMaxOffset = beamChargeContinuousEffectOffset;
                } else if (beamChargeContinuousEffectOffset < beamMinOffset) {
                    beamMinOffset = beamChargeContinuousEffectOffset;
                } else if (beamChargeContinuousEffectOffset > beamMaxOffset) {
                    beamMaxOffset = beamChargeContinuousEffectOffset;
                }
            }

            beamStartEffect = gameObject.transform.Find("beam_start");
            if (beamStartEffect != null) {
                beamStartEffect.gameObject.active = false;
                beamStartEffectOffset = beamStartEffect.transform.position.y;
                if (!beamPartsInited) {
                    beamPartsInited = true;
                    beamMinOffset = beamStartEffectOffset;
                    beamMaxOffset = beamStartEffectOffset;
                } else if (beamStartEffectOffset < beamMinOffset) {
                    beamMinOffset = beamStartEffectOffset;
                } else if (beamStartEffectOffset > beamMaxOffset) {
                    beamMaxOffset = beamStartEffectOffset;
                }
            }

            beamStartEffect2 = gameObject.transform.Find("playerBeamShipEmitParticles");
            if (beamStartEffect2 != null) {
                beamStartEffect2.gameObject.active = false;
                beamStartEffect2Offset = beamStartEffect2.transform.position.y;
                if (!beamPartsInited) {
                    beamPartsInited = true;
                    beamMinOffset = beamStartEffect2Offset;
                    beamMaxOffset = beamStartEffect2Offset;
                } else if (beamStartEffect2Offset < beamMinOffset) {
                    beamMinOffset = beamStartEffect2Offset;
                } else if (beamStartEffect2Offset > beamMaxOffset) {
                    beamMaxOffset = beamStartEffect2Offset;
                }
            }

            beamEndEffect = gameObject.transform.Find("beam_hit");
            if (beamEndEffect != null) {
                beamEndEffect.gameObject.active = false;
                beamEndEffectOffset = beamEndEffect.transform.position.y;
                if (!beamPartsInited) {
                    beamPartsInited = true;
                    beamMinOffset = beamEndEffectOffset;
                    beamMaxOffset = beamEndEffectOffset;
                } else if (beamEndEffectOffset < beamMinOffset) {
                    beamMinOffset = beamEndEffectOffset;
                } else if (beamEndEffectOffset > beamMaxOffset) {
                    beamMaxOffset = beamEndEffectOffset;
                }
            }

            beamEndEffect2 = gameObject.transform.Find("playerBeamShipHitEmitParticles");
            if (beamEndEffect2 != null) {
                beamEndEffect2.gameObject.active = false;
                beamEndEffect2Offset = beamEndEffect2.transform.position.y;
                if (!beamPartsInited) {
                    beamPartsInited = true;
                    beamMinOffset = beamEndEffect2Offset;
                    beamMaxOffset = beamEndEffect2Offset;
                } else if (beamEndEffect2Offset < beamMinOffset) {
                    beamMinOffset = beamEndEffect2Offset;
                } else if (beamEndEffect2Offset > beamMaxOffset) {
                    beamMaxOffset = beamEndEffect2Offset;
                }
            }

            beamBeamEffect = gameObject.transform.Find("beam1");
            if (beamBeamEffect != null) {
                beamBeamEffect.gameObject.active = false;
                beamBeamEffectOffset = beamBeamEffect.transform.position.y;
                if (!beamPartsInited) {
                    beamPartsInited = true;
                    beamMinOffset = beamBeamEffectOffset;
                    beamMaxOffset = beamBeamEffectOffset;
                } else if (beamBeamEffectOffset < beamMinOffset) {
                    beamMinOffset = beamBeamEffectOffset;
                } else if (beamBeamEffectOffset > beamMaxOffset) {
                    beamMaxOffset = beamBeamEffectOffset;
                }
                beamOriginalYScale = beamBeamEffect.localScale.y;
            }

            // Start parts become distances from the lowest part, hit parts from the highest, and
            // beam1 from the midpoint. With start at 0.2, hit at 3.2 and beam1 at 1.8, the offsets
            // are 0, 0 and 0.1, and the span is 3.0.
            beamChargeUpEffectOffset -= beamMinOffset;
            beamChargeContinuousEffectOffset -= beamMinOffset;
            beamStartEffectOffset -= beamMinOffset;
            beamStartEffect2Offset -= beamMinOffset;
            beamEndEffectOffset -= beamMaxOffset;
            beamEndEffect2Offset -= beamMaxOffset;
            beamBeamEffectOffset -= (beamMinOffset + beamMaxOffset) * 0.5f;
            beamOriginalYSize = beamMaxOffset - beamMinOffset;

            // A beam lives until its firing ends or its creator goes, not on a timer, so the
            // lifetime is made effectively endless here.
            gainParentRotation = true;
            lifeTimeSeconds = 99999;
            beamIsCharging = true;
            beamIsChargingTime = 0;
            beamIsFiring = false;
            beamIsFiringTime = 0;
            beamTotalFiringTime = 0;
            beamCreator = creator;
            beamCreatorTurretScript = creator.GetComponent(typeof(AITurretScript)) as AITurretScript;
        }

        if (creator != null) {
            // The spawn point is offset from the creator, and the velocity is taken from the
            // creator's up axis, which counts as the firing direction.
            transform.position = creator.transform.position + creator.transform.up * gainCreationOffset;
            if (gainParentRotation) {
                transform.rotation = creator.transform.rotation;
            }
            if (rigidbody != null) {
                rigidbody.velocity = creator.transform.up * speed;
                if (gainParentVelocity && creator.rigidbody != null) {
                    rigidbody.velocity += creator.rigidbody.velocity;
                }
            }

            // Stops the bullet from colliding with the creator it spawns next to.
            IgnoreCollisions(creator, gameObject);
        }

        fromPlayer = byPlayer;
        fromHuman = byHuman;
        this.canAttackPlayer = canAttackPlayer;
        this.canAttackAIEnemies = canAttackAIEnemies;
        this.canAttackAIHumans = canAttackAIHumans;

        // Clones copy this bullet's object as it stands after the steps above, including layer,
        // position and velocity. They do not run CreatedBy, so they do not spread again or play
        // createSFX. Because the original is rotated last, every clone starts from the same
        // unrotated orientation.
        if (multiNumberOfBullets > 1) {
            for (int i = 0; i < multiNumberOfBullets; ++i) {
                // reuse the original bullet for the last one, clone ones for others
                BulletScript child;
                if (i == (multiNumberOfBullets - 1)) {
                    child = this;
                } else {
                    child = Instantiate(this) as BulletScript;
                }
                if (child != null) {
                    // The fraction i/(n-1) runs from 0 to 1, and subtracting 0.5 centres the fan.
                    // For 4 bullets over 90 degrees this gives -45, -15, 15 and 45.
                    float angle = multiAngleInDegrees * ((float)i / (float)(multiNumberOfBullets - 1) - 0.5f);
                    if (gainParentRotation) {
                        child.transform.Rotate(new Vector3(0, 0, 1), angle);
                    }
                    // This reads creator.transform without a null check on creator, so a spread
                    // shot expects a creator; one without a rigidbody, such as a turret, still fans.
                    if (child.rigidbody != null) {
                        Quaternion rot = Quaternion.AngleAxis(angle, new Vector3(0, 0, 1));
                        Matrix4x4 matrix = Matrix4x4.TRS(Vector3.zero, rot, Vector3.one);
                        // Overwrites the velocity set earlier, rotating the creator's up by the
                        // fan angle about z.
                        child.rigidbody.velocity = matrix.MultiplyVector(creator.transform.up) * speed;
                        if (gainParentVelocity && creator.rigidbody != null) {
                            child.rigidbody.velocity += creator.rigidbody.velocity;
                        }
                    }

                    IgnoreCollisions(creator, child.gameObject);

                    child.fromPlayer = byPlayer;
                    child.fromHuman = fromHuman;
                    child.canAttackPlayer = canAttackPlayer;
                    child.canAttackAIEnemies = canAttackAIEnemies;
                    child.canAttackAIHumans = canAttackAIHumans;
                }
            }
        }

        // Only the original bullet reaches this, so a spread plays one create sound.
        if (createSFX != null) {
            if (gameObject.audio != null) {
                gameObject.audio.priority = createSFXPriority;
                gameObject.audio.clip = createSFX;
                gameObject.audio.volume = createSFXVolume;
                gameObject.audio.Play();
            } else {
                AudioSource.PlayClipAtPoint(createSFX, gameObject.transform.position, createSFXVolume);
            }
        }
    }

    /// <summary>
    /// Each call adds one frame's deltaTime, so it is meant to be called once per frame while
    /// charging; Update does so for AI beams.
    /// </summary>
    public void FireCharge() {
        if (beamIsCharging) {
            beamIsChargingTime += Time.deltaTime;
        }
    }

    /// <summary>
    /// Ends charging whether or not the beam fires. A player charging 4 s with a minimum of 3 and a
    /// maximum of 5 fires for 4 s; charging 7 s fires for 5 s; charging 2 s does not fire.
    /// </summary>
    public void FireRelease() {
        if (beamIsCharging) {
            beamIsCharging = false;

            float requestedFiringTime = 0;
            if (fromPlayer) {
                if (beamIsChargingTime >= beamPlayerMinChargeToFireTimeSeconds) {
                    requestedFiringTime = beamIsChargingTime;
                    if (requestedFiringTime > beamPlayerMaxFireTimeSeconds) {
                        requestedFiringTime = beamPlayerMaxFireTimeSeconds;
                    }
                }
            } else {
                requestedFiringTime = beamAIFireTimeSeconds;
            }

            if (requestedFiringTime > 0) {
                beamIsFiring = true;
                beamIsFiringTime = requestedFiringTime;
                beamTotalFiringTime = requestedFiringTime;
            }
        }
    }

    /// <summary>
    /// The next Update sees the null creator and sets the lifetime to 0, so the beam expires that
    /// frame.
    /// </summary>
    public void BeamCreatorDied() {
        beamCreator = null;
    }

    void Update () {
        if (isHomingMissile) {
            if (homingTarget == null) {
                if (fromPlayer) {
                    homingTarget = AITurretScript.FindTargetForPlayerHoming(this);
                } else if (fromHuman) {
                    homingTarget = AITurretScript.FindTargetForHumanHoming(this, canAttackAIEnemies);
                } else {
                    homingTarget = AITurretScript.FindTargetForEnemyHoming(this, canAttackPlayer, canAttackAIHumans);
                }
            }

            // Out-of-range or out-of-angle targets are cleared but only stop the turn for this
            // frame; a new search happens on the next frame.
            if (homingTarget != null && rigidbody != null) {
                Vector3 distanceToTarget = homingTarget.transform.position - transform.position;
                float distanceMag = distanceToTarget.magnitude;
                if (distanceMag > homingMaxRange) {
                    homingTarget = null;
                }

                if (distanceMag > 0) {
                    Vector3 normalizedDistanceToTarget = distanceToTarget / distanceMag;
                    Vector3 normalizedOurVelocity = rigidbody.velocity.normalized;
                    float cosAngle = Vector3.Dot(normalizedDistanceToTarget, normalizedOurVelocity);
                    if (cosAngle < -1) {
                        cosAngle = -1;// precision issues
                    } else if (cosAngle > 1) {
                        cosAngle = 1;// precision issues
                    }
                    float degreesAngle = Mathf.Acos(cosAngle) * Mathf.Rad2Deg;

                    if (degreesAngle > homingMaxAngle) {
                        homingTarget = null;
                    }

                    if (homingTarget != null) {
                        float degreesToTurn = degreesAngle;
                        // Turning is capped per frame. At 360 degrees per second and a 0.02 s
                        // frame, the velocity turns at most 7.2 degrees.
                        if (degreesToTurn > homingTurnDegreesPerSecond * Time.deltaTime) {
                            degreesToTurn = homingTurnDegreesPerSecond * Time.deltaTime;
                        }
                        // The velocity rotated 90 degrees clockwise in the XY plane. A target on
                        // that side needs a clockwise turn, which is a negative angle about +z.
                        Vector3 turnRight = new Vector3(normalizedOurVelocity.y, -normalizedOurVelocity.x, normalizedOurVelocity.z);
                        if (Vector3.Dot(normalizedDistanceToTarget, turnRight) > 0) {
                            degreesToTurn = -degreesToTurn;
                        }

                        Quaternion rot = Quaternion.AngleAxis(degreesToTurn, new Vector3(0, 0, 1));
                        Matrix4x4 matrix = Matrix4x4.TRS(Vector3.zero, rot, Vector3.one);
                        rigidbody.velocity = matrix.MultiplyVector(rigidbody.velocity);

                        if (gainParentRotation) {
                            float desiredVelocityX = rigidbody.velocity.x;
                            float desiredVelocityY = rigidbody.velocity.y;
                            if (desiredVelocityX != 0 || desiredVelocityY != 0) {
                                // Points the bullet's up axis along its velocity with forward kept
                                // on +z, matching the creator-up firing convention.
                                transform.rotation = Quaternion.LookRotation(new Vector3(0, 0, 1), new Vector3(desiredVelocityX, desiredVelocityY, 0));
                            }
                        }
                    }
                }
            }
        } else if (!isBeam && gainParentRotation && rigidbody != null) {
            float desiredVelocityX = rigidbody.velocity.x;
            float desiredVelocityY = rigidbody.velocity.y;
            if (desiredVelocityX != 0 || desiredVelocityY != 0) {
                transform.rotation = Quaternion.LookRotation(new Vector3(0, 0, 1), new Vector3(desiredVelocityX, desiredVelocityY, 0));
            }
        }

        if (isBeam) {
            // Zeroing the lifetime lets the shared lifetime check at the end of Update destroy the
            // beam this same frame.
            if (beamCreator == null || (beamCreatorTurretScript != null && beamCreatorTurretScript.IsHiddenAtEndOfAnimation)) {
                lifeTimeSeconds = 0;
            } else {
                if (!fromPlayer && beamIsCharging) {
                    if (beamIsChargingTime < beamAIChargeTimeSeconds) {
                        FireCharge();
                    } else {
                        FireRelease();
                    }
                }

                Vector3 startPos = beamCreator.transform.position + beamCreator.transform.up * gainCreationOffset;
                Vector3 upNormal = transform.up;
                Vector3 endPos = startPos + upNormal * beamMaxRange;
                float beamYSize = beamMaxRange;

                // The beam object is re-anchored to the creator every frame, so it follows a
                // moving or turning shooter.
                transform.position = startPos;
                transform.rotation = beamCreator.transform.rotation;

                if (beamIsFiring) {
                    // The creator is moved to Ignore Raycast for the cast so the beam does not
                    // stop on its own shooter. Its layer is restored right after.
                    int originalCreatorLayer = beamCreator.layer;
                    beamCreator.layer = ignoreRaycastLayer;

                    // Starting from int.MaxValue leaves bit 31 clear, so layer 31 is never hit.
                    // The & 31 keeps each shift in range; an unresolved layer (-1) becomes 31 and
                    // clears a bit that is already clear.
                    int raycastMask = int.MaxValue & ~(1 << ignoreRaycastLayer);
                    raycastMask &= ~(1 << (bulletPlayerLayer & 31));
                    raycastMask &= ~(1 << (bulletAILayer & 31));
                    if (!fromPlayer) {
                        raycastMask &= ~(1 << (bulletAIShootableLayer & 31));
                    }
                    raycastMask &= ~(1 << (bulletHumanLayer & 31));
                    raycastMask &= ~(1 << (playerBoundaryLayer & 31));
                    if (fromPlayer) {
                        // raycast can hit anything if fired by player
                    } else if (fromHuman) {
                        raycastMask &= ~(1 << (bulletHumanIgnoreLayer & 31));
                    } else {
                        raycastMask &= ~(1 << (bulletAIIgnoreLayer & 31));
                        raycastMask &= ~(1 << (alienTechShipLayer & 31));
                    }

                    Vector3 raycastStart = startPos;
                    raycastStart.z = 0; // bullets can get shot before they ever get updated, so we'll raycast from the "actual" spot instead?
                    RaycastHit hit;
                    // A thin sphere cast out to beamMaxRange. A hit shortens the beam to the hit
                    // distance.
                    if (Physics.SphereCast(raycastStart, 0.01f, upNormal, out hit, beamMaxRange, raycastMask)) {
                        endPos = startPos + upNormal * hit.distance;
                        beamYSize = hit.distance;
                        HealthScript hitScript = hit.collider.GetComponent(typeof(HealthScript)) as HealthScript;
                        if (hitScript != null && beamTotalFiringTime > 0) {
                            // Damage per frame is damage × deltaTime / burst length. With damage
                            // 10, a 4 s burst and 0.02 s frames, that is 0.05 per frame, or 10
                            // over the whole burst.
                            hitScript.TakeDamage(this.damage * Time.deltaTime / beamTotalFiringTime, fromPlayer, false);
                        }

                        bool hitWater = (hit.collider.gameObject.layer == waterLayer);
                        if (hitWater) {
                            if (hitWaterSFX != null) {
                                // These run on every frame the beam hits something, so a new clip
                                // is started each frame.
                                AudioSource.PlayClipAtPoint(hitWaterSFX, endPos, hitWaterSFXVolume);
                            }
                        } else if (hitSFX != null) {
                            AudioSource.PlayClipAtPoint(hitSFX, endPos, hitSFXVolume);
                        }
                    }

                    beamCreator.layer = originalCreatorLayer;

                    // The burst ends on the first frame the countdown goes below zero.
                    beamIsFiringTime -= Time.deltaTime;
                    if (beamIsFiringTime < 0) {
                        lifeTimeSeconds = 0;
                    }
                }

                if (beamChargeUpEffect != null) {
                    beamChargeUpEffect.position = startPos + upNormal * beamChargeUpEffectOffset;
                    // Charge-up shows only during its animation length; the continuous effect
                    // shows after that for as long as charging lasts.
                    beamChargeUpEffect.gameObject.active = beamIsCharging && beamIsChargingTime < beamChargeUpTimeSeconds;
                }
                if (beamChargeContinuousEffect) {
                    beamChargeContinuousEffect.position = startPos + upNormal * beamChargeContinuousEffectOffset;
                    beamChargeContinuousEffect.gameObject.active = beamIsCharging && beamIsChargingTime >= beamChargeUpTimeSeconds;
                }
                if (beamStartEffect != null) {
                    beamStartEffect.position = startPos + upNormal * beamStartEffectOffset;
                    // When a start or hit effect first switches on, its emitter is advanced 10 ×
                    // 0.2 = 2 s so it appears already full instead of building up.
                    if (beamStartEffect.particleEmitter != null && beamIsFiring && !beamStartEffect.gameObject.active) {
                        beamStartEffect.gameObject.active = beamIsFiring;
                        for (int i = 0; i < 10; ++i) {
                            beamStartEffect.particleEmitter.Simulate(0.2f);
                        }
                    } else {
                        beamStartEffect.gameObject.active = beamIsFiring;
                    }
                }
                if (beamStartEffect2 != null) {
                    beamStartEffect2.position = startPos + upNormal * beamStartEffect2Offset;
                    if (beamStartEffect2.particleEmitter != null && beamIsFiring && !beamStartEffect2.gameObject.active) {
                        beamStartEffect2.gameObject.active = beamIsFiring;
                        for (int i = 0; i < 10; ++i) {
                            beamStartEffect2.particleEmitter.Simulate(0.2f);
                        }
                    } else {
                        beamStartEffect2.gameObject.active = beamIsFiring;
                    }
                }
                if (beamEndEffect != null) {
                    beamEndEffect.position = endPos + upNormal * beamEndEffectOffset;
                    if (beamEndEffect.particleEmitter != null && beamIsFiring && !beamEndEffect.gameObject.active) {
                        beamEndEffect.gameObject.active = beamIsFiring;
                        for (int i = 0; i < 10; ++i) {
                            beamEndEffect.particleEmitter.Simulate(0.2f);
                        }
                    } else {
                        beamEndEffect.gameObject.active = beamIsFiring;
                    }
                }
                if (beamEndEffect2 != null) {
                    beamEndEffect2.position = endPos + upNormal * beamEndEffect2Offset;
                    if (beamEndEffect2.particleEmitter != null && beamIsFiring && !beamEndEffect2.gameObject.active) {
                        beamEndEffect2.gameObject.active = beamIsFiring;
                        for (int i = 0; i < 10; ++i) {
                            beamEndEffect2.particleEmitter.Simulate(0.2f);
                        }
                    } else {
                        beamEndEffect2.gameObject.active = beamIsFiring;
                    }
                }
                if (beamBeamEffect != null) {
                    // Scales beam1 by the ratio of the new length to the original span, each minus
                    // the fudge margin. With a span of 3.0 and a hit at 1.6 the ratio is 1.5 /
                    // 2.9, about 0.52, and the offset from the midpoint shrinks by the same ratio.
                    float stretchRatio = (beamYSize - beamFudgeYSize) / (beamOriginalYSize - beamFudgeYSize);
                    beamBeamEffect.position = (startPos + endPos) * 0.5f + upNormal * beamBeamEffectOffset * stretchRatio;
                    // Turns the beam mesh from world up to the beam's direction.
                    beamBeamEffect.rotation = Quaternion.FromToRotation(new Vector3(0, 1, 0), upNormal);
                    beamBeamEffect.localScale = new Vector3 (
                        beamBeamEffect.localScale.x,
                        beamOriginalYScale * stretchRatio,
                        beamBeamEffect.localScale.z
                    );
                    beamBeamEffect.gameObject.active = beamIsFiring;
                }
            }
        }
            
        lifeCurrentSeconds += Time.deltaTime;
        // A bullet kept for its trail or sound still updates, so it expires only once.
        if (!lifeTimeExpired && lifeCurrentSeconds >= lifeTimeSeconds) {
            lifeTimeExpired = true;
            // Unlike the water and hit explosions, this spawns on expiry whatever the bullet was
            // doing.
            if (createWhenLifeTimeExpires != null) {
                GameObject createdObject = Instantiate(createWhenLifeTimeExpires) as GameObject;
                if (createdObject != null) {
                    createdObject.transform.position = transform.position;
                }
            }
            
            DestroyBullet();
        }
    }

    /// <summary>
    /// TakeDamage is tried on each contact's collider that has a HealthScript, stopping at the
    /// first that returns true. A false result lets the bullet count the collision as a bounce
    /// instead.
    /// </summary>
    void OnCollisionEnter(Collision collision) {
        bool bulletHit = false;

        foreach (ContactPoint contact in collision.contacts) {
            HealthScript hitScript = contact.otherCollider.GetComponent(typeof(HealthScript)) as HealthScript;
            if (hitScript != null) {
                bulletHit = hitScript.TakeDamage(this.damage, fromPlayer, false);
                if (bulletHit) {
                    break;
                }
            }
        }

        bool hitWater = (collision.collider.gameObject.layer == waterLayer);
        if (hitWater) {
            // Setting the count to the maximum makes the increment below exceed it, so any water
            // hit destroys the bullet.
            lifeCurrentBounces = lifeMaxBounces;
        }

        // With lifeMaxBounces 1, the first collision bounces and the second destroys, unless a
        // damage hit comes first.
        lifeCurrentBounces++;
        if (lifeCurrentBounces > lifeMaxBounces) {
            bulletHit = true;
        }

        if (bulletHit) {
            if (hitWater) {
                if (hitWaterSFX != null) {
                    if (gameObject.audio != null) {
                        gameObject.audio.priority = hitWaterSFXPriority;
                        gameObject.audio.clip = hitWaterSFX;
                        gameObject.audio.volume = hitWaterSFXVolume;
                        gameObject.audio.Play();
                    } else {
                        AudioSource.PlayClipAtPoint(hitWaterSFX, gameObject.transform.position, hitWaterSFXVolume);
                    }
                }
                
                if (createExplosionWhenHitWater != null) {
                    GameObject explosion = Instantiate(createExplosionWhenHitWater) as GameObject;
                    if (explosion != null) {
                        explosion.transform.position = transform.position;
                    }
                }
            } else {
                if (hitSFX != null) {
                    if (gameObject.audio != null) {
                        gameObject.audio.priority = hitSFXPriority;
                        gameObject.audio.clip = hitSFX;
                        gameObject.audio.volume = hitSFXVolume;
                        gameObject.audio.Play();
                    } else {
                        AudioSource.PlayClipAtPoint(hitSFX, gameObject.transform.position, hitSFXVolume);
                    }
                }
                
                if (createExplosionWhenDestroyed != null) {
                    GameObject explosion = Instantiate(createExplosionWhenDestroyed) as GameObject;
                    if (explosion != null) {
                        explosion.transform.position = transform.position;
                    }
                }
            }
            DestroyBullet();
        } else {
            if (bounceSFX != null) {
                if (gameObject.audio != null) {
                    gameObject.audio.priority = bounceSFXPriority;
                    gameObject.audio.clip = bounceSFX;
                    gameObject.audio.volume = bounceSFXVolume;
                    gameObject.audio.Play();
                } else {
                    AudioSource.PlayClipAtPoint(bounceSFX, gameObject.transform.position, bounceSFXVolume);
                }
            }
        }
    }

    /// <summary>
    /// Gives 0 to targets outside range or angle. Otherwise the score is 1 + (range - distance) ×
    /// (max angle - angle), so closer targets nearer the line of flight score higher. With range
    /// 100 and max angle 180, a target 40 away at 30 degrees scores 1 + 60 × 150 = 9001. The added
    /// 1 keeps a target right at either limit above the rejected score of 0.
    /// </summary>
    public float HomingScoreTarget(GameObject target) {
        float score = 0;
        Vector3 distanceToTarget = target.transform.position - transform.position;
        float distanceMag = distanceToTarget.magnitude;
        if (distanceMag <= homingMaxRange) {
            Vector3 normalizedDistanceToTarget = distanceToTarget / distanceMag;
            Vector3 normalizedOurVelocity = rigidbody.velocity.normalized;
            float cosAngle = Vector3.Dot(normalizedDistanceToTarget, normalizedOurVelocity);
            if (cosAngle < -1) {
                cosAngle = -1;// precision issues
            } else if (cosAngle > 1) {
                cosAngle = 1;// precision issues
            }
            float degreesAngle = Mathf.Acos(cosAngle) * Mathf.Rad2Deg;
            if (degreesAngle <= homingMaxAngle) {
                score = 1 + (homingMaxRange - distanceMag) * (homingMaxAngle - degreesAngle);
            }
        }
        return score;
    }
}
