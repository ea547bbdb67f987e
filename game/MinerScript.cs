using UnityEngine;
using System.Collections;

// Get this started by setting the run area XLeft XRight etc...
// It uses the first run area that it's X value lies within

// Guys sit around waveing for waveTime, if in appropriate run area
// then run the the same time period

// We have 9 miners per map
// Probably want 3 in a range, 3 x range = 9 miner
// each run area ranges needs to be 2 x pickUpDistance

// Test at start half way through wave cycle, because at start dont want more
// than 3 pick up till they are all running...


public class MinerScript : MonoBehaviour
{
	// Make sure we dont try and save too many miners at once
	private static ArrayList minerList = new ArrayList();
	/// <summary>
	/// Distance to the target below which a pick-up finishes and the miner is removed.
	/// </summary>
	private const float pickUpDoneDistance = 0.01f;
	/// <summary>
	/// Miners currently being beamed up by the player; at most maxMinersInPickUp at once. AI
	/// pick-ups do not join this list.
	/// </summary>
	private static ArrayList inPickUpList = new ArrayList();
	private const int maxMinersInPickUp = 3;

	public AudioClip pickUpStartSFX;
	public string pickUpAnimation;
	public AudioClip pickUpDoneSFX;
	public GameObject pickUpScoreTextStyle;
	public AudioClip abductStartSFX;
	public AudioClip abductDoneSFX;
	public bool humanCanActivateMe = false;

	/// <summary>
	/// Beam length is scaled by distance / pickUpStartDistance times this factor. For example a
	/// distance of 1 with a start distance of 2 gives 0.5 × 2.3 = 1.15 × the original Y scale.
	/// </summary>
	private const float beamFudgeScale = 2.3f;			// Multiplies length of beam sprite to force width ot be correct
	private const float alienFudgeScale = 2.5f;			// Multiplies length of beam sprite to force width ot be correct
	private const float alienFudgeOffset = -0.25f;
	private const float beamBodyOffset = 0.1f;			// Raws the start of the beam up towards the middle of the bodies, as the origin is lower down

	// Used to space out the pickups
	private static float timeToNextPickUpSeconds = 0.0f;
	/// <summary>
	/// Shared gap between AI pick-ups, separate from the player gap.
	/// </summary>
	private static float timeToNextAIPickUpSeconds = 0.0f;
	private const float minTimeBetweenPickUpSeconds = 0.1f;
	private const float maxTimeBetweenPickUpSeconds = 0.2f;
	private const float animationCrossFadeSeconds = 0.2f;

	/// <summary>
	/// -1 means not looked up yet; the first miner fills these in for all the others.
	/// </summary>
	private static int bulletPlayerLayer = -1;
	private static int bulletAILayer = -1;
	private static int bulletAIShootableLayer = -1;
	private static int bulletHumanLayer = -1;
	private static int ignoreRaycastLayer = -1;
	private static int playerBoundaryLayer = -1;

	private bool pickUpActive = false;
	private bool pickUpIsPlayer = false;
	private bool pickUpIsHuman = false;
	private GameObject pickUpTarget = null;
	private Transform beamEffect = null;
	private Transform alienEffect = null;

	/// <summary>
	/// Per-level tallies, reset only by NewLevelWasLoaded.
	/// </summary>
	private static int totalSaved = 0;
	private static int totalAbducted = 0;
	private static int totalCreated = 0;
	private static int totalDestroyed = 0;

	public static int TotalSavedOnThisLevel
	{
		get { return totalSaved; }
	}
	public static int TotalAbductedOnThisLevel
	{
		get { return totalAbducted; }
	}
	public static int TotalCreatedOnThisLevel
	{
		get { return totalCreated; }
	}
	public static int TotalDestroyedOnThisLevel
	{
		get { return totalDestroyed; }
	}
	public static int TotalLeftOnThisLevel
	{
		// Counts miners still alive in the list, not totalCreated minus the others.
		get { return minerList.Count; }
	}

	/// <summary>
	/// Must run on each level load; the lists and tallies are static and would otherwise carry over
	/// between levels.
	/// </summary>
	public static void NewLevelWasLoaded()
	{
		minerList.Clear();
		inPickUpList.Clear();
		totalSaved = 0;
		totalAbducted = 0;
		totalCreated = 0;
		totalDestroyed = 0;
	}

	/// <summary>
	/// Applied every FixedUpdate. It is reset to zero at the start of each player test, so a pull
	/// only lasts until the next test.
	/// </summary>
	private Vector3 rigidbodyForce = Vector3.zero;
	private float beamOriginalXScale = 1.0f;
	private float beamOriginalYScale = 1.0f;
	private float beamOriginalZScale = 1.0f;
	private float alienOriginalXScale = 1.0f;
	private float alienOriginalYScale = 1.0f;
	private float alienOriginalZScale = 1.0f;
	private float timeToInitialWaveSeconds = 0.0f;
	/// <summary>
	/// Each miner waits up to this long before its first wave so they do not all animate in step.
	/// </summary>
	private const float timeStaggerInitialWaveSeconds = 1.0f;
	public string runAnimation = "run";
	public string waveAnimation = "Hwave";
	
	private MinerRunAreaScript runArea = null;
	private bool getRunArea = true;
	private bool activatedRunArea = false;
	private bool running = false;
	private Vector3 runToPos = Vector3.zero;
	private float waveTime = 0.0f;
	public float runMinimumDistance = 0.2f;
	public float runSpeed = 0.4f;
	private const float runDoneDistance = 0.01f;
	public float waveTimeMinimumSeconds = 5.0f;
	public float waveTimeMaximumSeconds = 10.0f;
	public float minTimeBetweenAIPickUpSeconds = 5.0f;
	public float maxTimeBetweenAIPickUpSeconds = 10.0f;

	public float pickUpStartDistance = 2.0f;
	public float pickUpStartSpeed = 1.5f;
	public float pickUpStartSFXVolume = 1.0f;
	public float pickUpDoneSFXVolume = 1.0f;
	public int pickUpScore = 50;
	public bool alienCanAbductMe = true;
	public float abductStartSFXVolume = 1.0f;
	public float abductDoneSFXVolume = 1.0f;

	public bool playerCanActivateMe = true;
	public bool playerCanSaveMe = true;
	public bool humanCanSaveMe = true;

	// Use this for initialization
	void Start()
	{
		// See PlayerScript Start()
		if (bulletPlayerLayer == -1) {
			bulletPlayerLayer = LayerMask.NameToLayer("Bullet Player");
		}
		if (bulletAILayer == -1) {
			bulletAILayer = LayerMask.NameToLayer("Bullet AI");
		}
		if (bulletAIShootableLayer == -1) {
			bulletAIShootableLayer = LayerMask.NameToLayer("Bullet AI Shootable");
		}
		if (bulletHumanLayer == -1) {
			bulletHumanLayer = LayerMask.NameToLayer("Bullet Human");
		}
		if (ignoreRaycastLayer == -1) {
			ignoreRaycastLayer = LayerMask.NameToLayer("Ignore Raycast");
		}
		if (playerBoundaryLayer == -1) {
			playerBoundaryLayer = LayerMask.NameToLayer("Player Boundary");
		}

		// The guard keeps totalCreated from counting the same miner twice.
		if (!minerList.Contains(this)) {
			minerList.Add(this);
			totalCreated++;
		}

		// Hide the beam effect
		beamEffect = gameObject.transform.Find("BeamEffect");
		// Assumes both child effects exist; a missing child throws here.
		beamEffect.gameObject.active = false;
		beamOriginalXScale = beamEffect.localScale.x;
		beamOriginalYScale = beamEffect.localScale.y;
		beamOriginalZScale = beamEffect.localScale.z;

		// Hide the alien tractor beam
		alienEffect = gameObject.transform.Find("alienTractorBeamPrefab");
		alienEffect.gameObject.active = false;
		alienOriginalXScale = alienEffect.localScale.x;
		alienOriginalYScale = alienEffect.localScale.y;
		alienOriginalZScale = alienEffect.localScale.z;

		// Random offset in [0, 1) seconds.
		timeToInitialWaveSeconds = Random.value * timeStaggerInitialWaveSeconds;

		if (rigidbody == null) {
			Debug.LogError("Miner " + gameObject.name + " needs a Rigidbody component in order to be picked up");
		}
	}

	void OnDestroy()
	{
		if (minerList.Contains(this)) {
			minerList.Remove(this);
			totalDestroyed++;
		}

		// Frees the slot in the pick-up limit if the miner dies mid pick-up.
		if (inPickUpList.Contains(this)) {
			inPickUpList.Remove(this);
			pickUpActive = false;
		}
	}

	// Update is called once per frame
	void Update()
	{
	}

	void FixedUpdate()
	{
		if (rigidbody != null) {
			rigidbody.AddForce(rigidbodyForce, ForceMode.Force);
		}
	}

	// Called to test a pick up
	public static void TestPlayerPickUpAll(GameObject playerObject)
	{
		// Reduce the time to next pick up
		if (timeToNextPickUpSeconds > 0.0f) {
			// The timers only count down while TestPlayerPickUpAll is called, so the AI gap
			// depends on the player test running.
			timeToNextPickUpSeconds -= Time.deltaTime;
		}
		if (timeToNextAIPickUpSeconds > 0.0f) {
			timeToNextAIPickUpSeconds -= Time.deltaTime;
		}

		// The pick-up can destroy miners, but Destroy takes effect later, so the list is not
		// changed during this loop.
		foreach (MinerScript miner in minerList) {
			miner.TestPlayerPickUp(playerObject);
		}
	}

	private void TestPlayerPickUp(GameObject playerObject)
	{
		// Anchor the miners where they are, dont push them about!
		rigidbodyForce = Vector3.zero;

		// Only pick up miners which aren't already being picked up!!!!
		if (!pickUpActive) {

			// Test initial wave delay
			if (timeToInitialWaveSeconds > 0.0f) {
				timeToInitialWaveSeconds -= Time.deltaTime;
				if (timeToInitialWaveSeconds <= 0.0f) {
					gameObject.animation.Stop();
					gameObject.animation.Play(waveAnimation);

					// Random wave time in [min, max) scaled again by a random factor, so the first
					// run starts early. For example 5..10 s times 0.5 gives 2.5..5 s.
					waveTime = waveTimeMinimumSeconds + Random.value * (waveTimeMaximumSeconds - waveTimeMinimumSeconds);
					waveTime *= Random.value;
				}

			} else {
				// Run around in the run area
				if (getRunArea) {
					getRunArea = false;
					// Found once per miner from its position at that moment; null means it never
					// runs.
					runArea = MinerRunAreaScript.FindRunArea(transform.position);
				}

				// Check if active
				if (runArea != null) {
					if (!activatedRunArea) {
						// Starts active if already inside the area; otherwise it waits for the
						// player to come close.
						if ((transform.position.x >= runArea.XLeft) &&
						    (transform.position.x <= runArea.XRight)) {
							activatedRunArea = true;
						} else if (playerCanActivateMe) {
							float dist = Vector3.Distance(playerObject.transform.position, runArea.transform.position);
							if (dist < runArea.distanceToPlayerToActivate) {
								activatedRunArea = true;
							}
						}
					}
					
					if (!running) {
						waveTime -= Time.deltaTime;
						// The wave timer keeps counting down before activation, so an activated
						// miner may run at once.
						if ((waveTime <= 0.0f) && activatedRunArea) {
							runToPos = transform.position;
							runToPos.x = runArea.XLeft + Random.value * (runArea.XRight - runArea.XLeft);
							float distance = Mathf.Abs(runToPos.x - transform.position.x);
							// Targets closer than runMinimumDistance are skipped; the miner
							// retries each frame until a far enough point is picked.
							if (distance > runMinimumDistance) {
								// Go for run....
								running = true;
								gameObject.animation.CrossFade(runAnimation, animationCrossFadeSeconds, PlayMode.StopAll);
							} else {
								// Nothing to do, continue with wait....
							}
						}
					} else {
						float distance = Mathf.Abs(runToPos.x - transform.position.x);
						// Velocity is set directly, so a high runSpeed can overshoot 0.01 and turn
						// back; it still stops once it is within that distance.
						if (distance < runDoneDistance) {
							// Run stop
							running = false;
							rigidbody.velocity = Vector3.zero;
							waveTime = waveTimeMinimumSeconds + Random.value * (waveTimeMaximumSeconds - waveTimeMinimumSeconds);
							gameObject.animation.CrossFade(waveAnimation, animationCrossFadeSeconds, PlayMode.StopAll);
						} else if (rigidbody != null) {
							// Unit X direction, ±1. The miner faces the opposite way because the
							// model faces -Z.
							Vector3 runForce = new Vector3((runToPos.x - transform.position.x) / distance, 0.0f, 0.0f);
							transform.rotation = Quaternion.LookRotation(-runForce, new Vector3(0.0f, 1.0f, 0.0f));
							rigidbody.velocity = runForce * runSpeed;
						}
					}
				}
			}
		}

		// Dont start a new pick up too regularly!
		if (!pickUpActive && (timeToNextPickUpSeconds <= 0.0f)) {

			// Dont save too many miners at once!!!!
			if ((inPickUpList.Count < maxMinersInPickUp) &&
			    (rigidbody != null) && (playerObject.rigidbody != null)) {

				// Do we have a player who can save us?
				if (playerCanSaveMe) {

					// Final test on speed and distance and direction
					// (remember that the miner is actually around the mid chest area, so pick up beam should be from lower
					// down the body actually....
					Vector2 target2D = new Vector2(playerObject.transform.position.x, playerObject.transform.position.y);
					// The miner's point is raised by beamBodyOffset, so the distance is measured
					// from higher up the body.
					Vector2 miner2D = new Vector2(gameObject.transform.position.x, gameObject.transform.position.y + beamBodyOffset);
					float distance = Vector2.Distance(target2D, miner2D);
					float speed = playerObject.rigidbody != null ? playerObject.rigidbody.velocity.magnitude : 0.0f;

					// The player must be close and moving slowly enough to start a beam-up.
					if ((distance < pickUpStartDistance) &&
					    (speed < pickUpStartSpeed)) {

						// We have a pickup, but next see if line of sight
						int playerLayer = playerObject.layer;
						// The player's own collider is moved out of the linecast for the test and
						// restored afterwards on both paths.
						playerObject.layer = ignoreRaycastLayer;	// Change this layer because the linecast will still collide with it, bug with unity (seems to work in webplayer but not special build)
						
						// int.MaxValue clears bit 31, so layer 31 is also never hit.
						int rayCastBits = int.MaxValue;		// Hopefully this is ALL bits
						rayCastBits &= ~(1 << ignoreRaycastLayer);		// This stops collisions with anything which is in these layers (which my have altered because of rendering speed issues above)
						rayCastBits &= ~(1 << bulletPlayerLayer);
						rayCastBits &= ~(1 << bulletAILayer);
						rayCastBits &= ~(1 << bulletAIShootableLayer);
						rayCastBits &= ~(1 << bulletHumanLayer);
						rayCastBits &= ~(1 << playerBoundaryLayer);
						// Any hit in the remaining layers blocks line of sight.
						if (!Physics.Linecast(playerObject.transform.position, gameObject.transform.position, rayCastBits)) {
							// We have a player pickup....
							pickUpActive = true;
							pickUpIsPlayer = true;
							pickUpIsHuman = false;
							pickUpTarget = playerObject;

							// Here is the start sound effect (if we have one)
							if (!string.IsNullOrEmpty(pickUpAnimation)) {
								gameObject.animation.CrossFade(pickUpAnimation, animationCrossFadeSeconds, PlayMode.StopAll);
							}
							if (pickUpStartSFX != null) {
								AudioSource.PlayClipAtPoint(pickUpStartSFX, gameObject.transform.position, pickUpStartSFXVolume);
							}
							inPickUpList.Add(this);
							// Next player pick-up allowed after a random 0.1 to 0.2 s.
							timeToNextPickUpSeconds = minTimeBetweenPickUpSeconds + (Random.value * (maxTimeBetweenPickUpSeconds - minTimeBetweenPickUpSeconds));
						}

						playerObject.layer = playerLayer;
					}
				}
			}
		}

		// If we are being picked up make sure we check if the target has exploded!
		if (pickUpActive && (pickUpTarget == null)) {
			pickUpActive = false;
			
			if (!pickUpIsPlayer && !pickUpIsHuman) {
				totalAbducted++;
			}
			
			if (beamEffect != null) {
				beamEffect.parent = null;
				Destroy(beamEffect.gameObject);
			}
			if (alienEffect != null) {
				alienEffect.parent = null;
				Destroy(alienEffect.gameObject);
			}
			
			// inPickUpList is cleaned up in OnDestroy, which checks the list itself.
			Destroy(gameObject);
		}


		// Adjust velocity towards target....
		if (pickUpActive) {
			Vector2 target2D = new Vector2(pickUpTarget.transform.position.x, pickUpTarget.transform.position.y);
			Vector2 miner2D = new Vector2(gameObject.transform.position.x, gameObject.transform.position.y + beamBodyOffset);
			Vector2 forceDir2D = target2D - miner2D;
			float distance = forceDir2D.magnitude;

			// Scale beam visibility to distance
			if (distance > 0.0f) {
				// At zero distance the direction stays zero and the beam is not updated.
				forceDir2D /= distance;

				if (pickUpIsPlayer || pickUpIsHuman) {
					if (beamEffect != null) {
						// !!!! BUGGER, i now need to scale the beam, so i will have to reparent the beam when the parent changes

						// The player could be scaled up using powerups...
						if (beamEffect.parent != pickUpTarget.transform) {
							beamEffect.parent = null;
							beamEffect.parent = pickUpTarget.transform;
							beamEffect.gameObject.active = true;
						}
						// Divides out the target's scale so powerups that scale the player keep
						// the beam the same size. 1.24 is used as it stands.
						float playerScaleFudgeX = 1.24f / pickUpTarget.transform.localScale.x;
						float playerScaleFudgeY = 1.24f / pickUpTarget.transform.localScale.y;
						float playerScaleFudgeZ = 1.24f / pickUpTarget.transform.localScale.z;

						beamEffect.position = new Vector3(pickUpTarget.transform.position.x, pickUpTarget.transform.position.y, beamEffect.position.z);
						beamEffect.rotation = Quaternion.FromToRotation(new Vector3(0.0f, -1.0f, 0.0f), new Vector3(-forceDir2D.x, -forceDir2D.y, 0.0f));
						beamEffect.localScale = new Vector3(beamOriginalXScale * playerScaleFudgeX, beamOriginalYScale * playerScaleFudgeY * beamFudgeScale * distance / pickUpStartDistance, beamOriginalZScale * playerScaleFudgeZ);
					}
				} else {
					if (alienEffect != null) {
						// !!!! BUGGER, i now need to scale the beam, so i will have to reparent the beam when the parent changes
						if (alienEffect.parent != pickUpTarget.transform) {
							alienEffect.parent = null;
							alienEffect.parent = pickUpTarget.transform;
							alienEffect.gameObject.active = true;
						}
						float playerScaleFudgeX = 1.24f / pickUpTarget.transform.localScale.x;
						float playerScaleFudgeY = 1.24f / pickUpTarget.transform.localScale.y;
						float playerScaleFudgeZ = 1.24f / pickUpTarget.transform.localScale.z;

						alienEffect.position = new Vector3(pickUpTarget.transform.position.x, pickUpTarget.transform.position.y, alienEffect.position.z);
						alienEffect.rotation = Quaternion.FromToRotation(new Vector3(0.0f, -1.0f, 0.0f), new Vector3(-forceDir2D.x, -forceDir2D.y, 0.0f));
						alienEffect.localScale = new Vector3(alienOriginalXScale * playerScaleFudgeX, alienOriginalYScale * playerScaleFudgeY * alienFudgeScale * distance / pickUpStartDistance, alienOriginalZScale * playerScaleFudgeZ);
						alienEffect.position += alienEffect.up * alienFudgeOffset;
					}
				}
			}

			// Start accelerating towards target
			if (distance > pickUpDoneDistance) {

				if (rigidbody != null && pickUpTarget.rigidbody != null) {
					if (pickUpIsPlayer) {
						// Player is moving
						Vector3 actualForceDir = new Vector3(forceDir2D.x, forceDir2D.y, 0.0f);
						// The pull grows with distance to the fourth power; for example a distance
						// of 2 gives 5 + 16 = 21.
						rigidbodyForce = actualForceDir * (5.0f + distance * distance * distance * distance);
						
						// The blend weight falls from 1 at half the start distance to 0 at
						// contact, so velocity moves from the miner's own to the target's velocity
						// plus the pull direction.
						float blend = distance / (pickUpStartDistance * 0.5f);
						if (blend > 1.0f) {
							blend = 1.0f;
						}
						if (blend < 0.0f) {
							blend = 0.0f;
						}
						rigidbody.velocity = Vector3.Lerp(pickUpTarget.rigidbody.velocity + new Vector3(forceDir2D.x, forceDir2D.y, 0.0f), rigidbody.velocity, blend);
					} else {
						// Non player
						Vector3 actualForceDir = new Vector3(forceDir2D.x, forceDir2D.y, 0.0f);
						rigidbodyForce = actualForceDir * (5.0f + distance * distance * distance * distance);
						
						// This weight is at most 0.5 and is zero beyond a quarter of the start
						// distance, so AI pick-ups follow the target more tightly.
						float blend = 0.5f - distance / (pickUpStartDistance * 0.5f);
						if (blend > 1.0f) {
							blend = 1.0f;
						}
						if (blend < 0.0f) {
							blend = 0.0f;
						}
						rigidbody.velocity = Vector3.Lerp(pickUpTarget.rigidbody.velocity + new Vector3(forceDir2D.x, forceDir2D.y, 0.0f), rigidbody.velocity, blend);
					}
				}
			} else {
				// Done, transport back.....
				if (pickUpIsPlayer || pickUpIsHuman) {
					ScoreScript.AddFlyingScore(pickUpScore, gameObject, pickUpScoreTextStyle);
					totalSaved++;

					if (pickUpDoneSFX != null) {
						AudioSource.PlayClipAtPoint(pickUpDoneSFX, gameObject.transform.position, pickUpDoneSFXVolume);
					}
				} else {
					totalAbducted++;

					if (abductDoneSFX != null) {
						AudioSource.PlayClipAtPoint(abductDoneSFX, gameObject.transform.position, abductDoneSFXVolume);
					}
				}

				if (beamEffect != null) {
					beamEffect.parent = null;
					Destroy(beamEffect.gameObject);
				}
				if (alienEffect != null) {
					alienEffect.parent = null;
					Destroy(alienEffect.gameObject);
				}

				// Destroying the miner removes it from the lists via OnDestroy.
				Destroy(gameObject);
			}
		}
	}

	public static void PlayerDied(GameObject playerObject)
	{
		foreach (MinerScript miner in minerList) {
			miner.CheckPlayerDied(playerObject);
		}
	}

	private void CheckPlayerDied(GameObject playerObject)
	{
		// Check for miner still being picked up by explosion
		if (pickUpActive && pickUpIsPlayer) {
			pickUpActive = false;
			if (beamEffect != null) {
				beamEffect.parent = null;
				Destroy(beamEffect.gameObject);
			}
			if (alienEffect != null) {
				alienEffect.parent = null;
				Destroy(alienEffect.gameObject);
			}
			Destroy(gameObject);
		}
	}

	// Called to test a pick up
	public static void TestAIPickUpAll(GameObject aiObject, bool isHuman)
	{
		foreach (MinerScript miner in minerList) {
			miner.TestAIPickUp(aiObject, isHuman);
		}
	}

	/// <summary>
	/// An AI or human pick-up; it ignores the player limit of three but keeps its own shared timer.
	/// </summary>
	private void TestAIPickUp(GameObject targetObject, bool isHuman)
	{
		if (!pickUpActive) {
			// See if we have to activate because AI/Humans are too close
			if ((runArea != null) && !activatedRunArea && humanCanActivateMe && isHuman) {
				float dist = Vector3.Distance(targetObject.transform.position, runArea.transform.position);
				if (dist < runArea.distanceToPlayerToActivate) {
					activatedRunArea = true;
				}
			}

			// Dont start a new pick up too regularly!
			if ((timeToNextAIPickUpSeconds <= 0.0f) && 
		    	(rigidbody != null) && (targetObject.rigidbody != null)) {

				// Do we have a player/human that can save us?
				if ((!isHuman && alienCanAbductMe) || (isHuman && humanCanSaveMe)) {

					// Final test on distance and direction
					// (remember that the miner is actually around the mid chest area, so pick up beam should be from lower
					// down the body actually....
					Vector2 target2D = new Vector2(targetObject.transform.position.x, targetObject.transform.position.y);
					Vector2 miner2D = new Vector2(gameObject.transform.position.x, gameObject.transform.position.y + beamBodyOffset);
					float distance = Vector2.Distance(target2D, miner2D);

					if (distance < pickUpStartDistance) {

						// We have a pickup, but next see if line of sight
						int targetLayer = targetObject.layer;
						targetObject.layer = ignoreRaycastLayer;	// Change this layer because the linecast will still collide with it, bug with unity (seems to work in webplayer but not special build)
						
						int rayCastBits = int.MaxValue;		// Hopefully this is ALL bits
						rayCastBits &= ~(1 << ignoreRaycastLayer);		// This stops collisions with anything which is in these layers (which my have altered because of rendering speed issues above)
						rayCastBits &= ~(1 << bulletPlayerLayer);
						rayCastBits &= ~(1 << bulletAILayer);
						rayCastBits &= ~(1 << bulletAIShootableLayer);
						rayCastBits &= ~(1 << bulletHumanLayer);
						rayCastBits &= ~(1 << playerBoundaryLayer);
						if (!Physics.Linecast(targetObject.transform.position, gameObject.transform.position, rayCastBits)) {
							// We have a pickup....
							pickUpActive = true;
							pickUpIsPlayer = false;
							pickUpIsHuman = isHuman;
							pickUpTarget = targetObject;

							// Pick up animation
							if (!string.IsNullOrEmpty(pickUpAnimation)) {
								gameObject.animation.CrossFade(pickUpAnimation, animationCrossFadeSeconds, PlayMode.StopAll);
							}

							// Here is the start sound effect (if we have one)
							if (isHuman) {
								if (pickUpStartSFX != null) {
									AudioSource.PlayClipAtPoint(pickUpStartSFX, gameObject.transform.position, pickUpStartSFXVolume);
								}
							} else {
								if (abductStartSFX != null) {
									AudioSource.PlayClipAtPoint(abductStartSFX, gameObject.transform.position, abductStartSFXVolume);
								}
							}
							// The gap uses this miner's own min/max, yet the timer is shared by
							// all miners.
							timeToNextAIPickUpSeconds = minTimeBetweenAIPickUpSeconds + (Random.value * (maxTimeBetweenAIPickUpSeconds - minTimeBetweenAIPickUpSeconds));
						}

						targetObject.layer = targetLayer;
					}
				}
			}
		}
	}
}
