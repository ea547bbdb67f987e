/*
 * Spawns copies of the ship prefab in waves from this object's position. Each frame, Update gates
 * a wave on a TriggerScript, a level-start time or the player's distance, then spawns
 * numberToSpawn ships one at a time, spaced by a fixed plus random interval. With repeat enabled,
 * a finished wave restarts after a randomized delay. Per-spawner counters and static per-level
 * counters track spawned, deleted and player-destroyed ships; deleted and destroyed counts change
 * only through the public increment methods.
 */
using UnityEngine;

public class AISpawnScript : MonoBehaviour {
	public GameObject ship = null;
	public AnimationClip animationClip = null;
	public string animationName = null;
	public float triggerLevelStartSeconds = -1;
	public float triggerPlayerDistance = -1;
	public int numberToSpawn = 1;
	public float initialDelayRandomSeconds = 0;
	public float timeBetweenSpawnsFixed = 1;
	public float timeBetweenSpawnsRandom = 0;
	public bool repeatAfterLastSpawn = false;
	public float repeatDelaySeconds = 1;
	public float repeatPlusRandomSeconds = 0;
	public bool stopSpawningWhenObjectDestroyed = false;
	public GameObject stopSpawningObject = null;
	public GameObject stopSpawningWhenThisTriggerActivated = null;
	public GameObject destroyAllSpawnsWhenThisTriggerActivated = null;
	public GameObject triggerOnlyWhenThisTriggerActivated = null;
	public GameObject scoreTextStyle = null;
	public int scoreIfAllDestroyedByPlayer = 500;
	public GameObject powerUpIfAllDestroyedByPlayer = null;
	
	private float waveTime = 0;
	/// <summary>
	/// A negative value means the current wave has not been triggered yet; otherwise it is the
	/// waveTime at which the next ship spawns.
	/// </summary>
	private float nextSpawnTime = -1;
	private int waveSpawned = 0;
	private int waveDestroyedByPlayer = 0;
	private float timeSinceEndOfWave = 0;
	private float timeBetweenWaves = 0;
	
	private int totalSpawned = 0;
	private int totalDeleted = 0;
	private int totalDestroyedByPlayer = 0;
	private static int totalSpawnedOnLevel = 0;
	private static int totalDeletedOnLevel = 0;
	private static int totalDestroyedByPlayerOnLevel = 0;
	public int TotalShipsSpawned { get { return totalSpawned; } }
	public int TotalShipsDeleted { get { return totalDeleted; } }
	public void IncrementShipsDeleted() { ++totalDeleted; }
	public int TotalShipsDestroyedByPlayer { get { return totalDestroyedByPlayer; } }
	public bool AllShipsInWaveDestroyedByPlayer() {
		// Because this uses >=, a numberToSpawn of zero reports true at once.
		return waveDestroyedByPlayer >= numberToSpawn;
	}
	public void IncrementShipsDestroyedByPlayer() { ++waveDestroyedByPlayer; ++totalDestroyedByPlayer; }
	public static int TotalShipsSpawnedOnThisLevel { get { return totalSpawnedOnLevel; } }
	public static int TotalShipsDeletedOnThisLevel { get { return totalDeletedOnLevel; } }
	public static void IncrementShipsDeletedOnThisLevel() { ++totalDeletedOnLevel; }
	public static int TotalShipsDestroyedByPlayerOnThisLevel { get { return totalDestroyedByPlayerOnLevel; } }
	public static void IncrementShipsDestroyedByPlayerOnThisLevel() { ++totalDestroyedByPlayerOnLevel; }
	/// <summary>
	/// Only the static level totals are reset; each spawner's own totals are kept.
	/// </summary>
	public static void NewLevelWasLoaded()
	{
		totalSpawnedOnLevel = 0;
		totalDeletedOnLevel = 0;
		totalDestroyedByPlayerOnLevel = 0;
	}
	// Use this for initialization
	void Start () {
		// For example, repeatDelaySeconds 2 and repeatPlusRandomSeconds 3 give a gap between waves
		// of 2 to 5 seconds.
		timeBetweenWaves = repeatDelaySeconds + repeatPlusRandomSeconds * Random.value;
		timeSinceEndOfWave = 0;
	}
	
	// Update is called once per frame
	void Update () {
		if(ship == null) { return; }
		
		bool stopSpawning = false;
		if(stopSpawningWhenThisTriggerActivated != null) {
			var triggerScript = stopSpawningWhenThisTriggerActivated.GetComponent(typeof(TriggerScript)) as TriggerScript;
			if (triggerScript != null && triggerScript.triggerActivated) { stopSpawning = true; }
		}
		// A destroyed Unity object compares equal to null, so this stops spawning once the object
		// is gone, and also if it was never assigned.
		if(stopSpawningWhenObjectDestroyed && stopSpawningObject == null) { stopSpawning = true; }
		if(stopSpawning) { return; }
		
		// The repeat timer runs only after every ship in the wave has spawned. Setting
		// nextSpawnTime to 0 makes the next wave start at once, without checking the triggers
		// again.
		if(repeatAfterLastSpawn && waveSpawned >= numberToSpawn) {
			timeSinceEndOfWave += Time.deltaTime;
			if(timeSinceEndOfWave >= timeBetweenWaves) {
				timeBetweenWaves = repeatDelaySeconds + repeatPlusRandomSeconds * Random.value;
				timeSinceEndOfWave = 0;
				nextSpawnTime = 0;
				waveTime = 0;
				waveSpawned = 0;
				waveDestroyedByPlayer = 0;
			}
		}
		
		if(waveSpawned >= numberToSpawn) { return; }
		
		waveTime += Time.deltaTime;
		
		// This is checked every frame until the wave opens. If both triggers are set, the
		// player-distance check runs last and replaces the level-start time.
		if(nextSpawnTime < 0) {
			bool triggeredOpen = true;
			if(triggerOnlyWhenThisTriggerActivated != null) {
				var triggerScript = triggerOnlyWhenThisTriggerActivated.GetComponent(typeof(TriggerScript)) as TriggerScript;
				if (triggerScript != null && triggerScript.triggerActivated == false) { triggeredOpen = false; }
			}
			if(triggeredOpen) {
				if(triggerLevelStartSeconds >= 0) {
					nextSpawnTime = triggerLevelStartSeconds + initialDelayRandomSeconds * Random.value;
				}
				
				if(triggerPlayerDistance >= 0 && PlayerScript.PlayerObject != null
					&& Vector3.Distance(PlayerScript.PlayerObject.transform.position, transform.position) <= triggerPlayerDistance)
				{
					nextSpawnTime = waveTime + initialDelayRandomSeconds * Random.value;
				}
			}
		}
		
		// At most one ship spawns per frame. For example, with a fixed interval of 1 and a random
		// interval of 0.5, a spawn at waveTime 3 schedules the next one between 4 and 4.5.
		if (nextSpawnTime >= 0 && waveTime >= nextSpawnTime && waveSpawned < numberToSpawn) {
			
			GameObject newShip = Instantiate(ship) as GameObject;
			if(newShip != null) {
				var turretScript = newShip.GetComponent(typeof(AITurretScript)) as AITurretScript;
				
				if(turretScript != null) {
					// Ships with an AITurretScript are not moved to the spawner here, and their
					// warp-in effect is placed at the ship's position after this call.
					turretScript.PlayAnimation(this, animationClip, animationName);
					
					if(turretScript.warpInEffect != null) {
						GameObject newEffect = Instantiate(turretScript.warpInEffect) as GameObject;
						if (newEffect != null) {
							newEffect.transform.position = turretScript.transform.position;
						}
					}
				} else {
					newShip.transform.position = gameObject.transform.position;
				}
			}
			
			// The counters advance even when the instantiated object could not be cast to a
			// GameObject.
			waveSpawned += 1;
			totalSpawned += 1;
			totalSpawnedOnLevel += 1;
			
			nextSpawnTime = waveTime + timeBetweenSpawnsFixed + timeBetweenSpawnsRandom * Random.value;
		}
	}
}
