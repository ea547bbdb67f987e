/*
 * Gates a scripted level event in two phases, both run from Update. First it waits until its input
 * triggers report triggerActivated; these are other TriggerScript objects wired into the AND and
 * OR slots. Then it sets inputActivated, and on later frames it checks every configured condition
 * against level-wide counters on other scripts, components on the same object and its own
 * position. It sets triggerActivated only when all of them pass. Other TriggerScripts read that
 * flag as their inputs, so triggers chain into sequences. OnTriggerEnter feeds the player-volume
 * condition, and the Y-position checks make the flag re-evaluate each frame instead of staying
 * set.
 */
using UnityEngine;

public class TriggerScript : MonoBehaviour
{
	/// <summary>
	/// Each AND slot counts only if its object carries a TriggerScript; empty slots and objects
	/// without one are skipped, so leaving every slot empty imposes no AND requirement.
	/// </summary>
	public GameObject triggerInputAnd1;
	public GameObject triggerInputAnd2;
	public GameObject triggerInputAnd3;
	public GameObject triggerInputAnd4;
	
	/// <summary>
	/// OR slots follow the same skipping rule; any one active OR input satisfies the inputs even
	/// while an AND input is still false.
	/// </summary>
	public GameObject triggerInputOr1;
	public GameObject triggerInputOr2;
	public GameObject triggerInputOr3;
	public GameObject triggerInputOr4;
	

	/// <summary>
	/// Seconds added up only on frames that run the condition phase, that is after inputActivated
	/// is set and while triggerActivated is false, so the time threshold counts from input
	/// activation.
	/// </summary>
	public float currentTimeSeconds_DO_NOT_SET_THIS;
	/// <summary>
	/// With the default 0 the time check passes on the first condition frame; with 5 it passes once
	/// about five seconds of condition frames have added up.
	/// </summary>
	public float triggerTimeGreaterOrEqual;
	/// <summary>
	/// The Total* ship thresholds compare against level-wide static counters on AISpawnScript; the
	/// default 0 passes for any non-negative count.
	/// </summary>
	public int triggerTotalShipsSpawnedGreaterOrEqual;
	public int triggerTotalShipsDeletedGreaterOrEqual;
	public int triggerTotalShipsDestroyedByPlayerGreaterOrEqual;
	/// <summary>
	/// The NumberOf* thresholds use the AISpawnScript on this same object and are only checked when
	/// above 0.
	/// </summary>
	public int triggerNumberOfShipsSpawnedGreaterOrEqual;
	public int triggerNumberOfShipsDeletedGreaterOrEqual;
	public int triggerNumberOfShipsDestroyedByPlayerGreaterOrEqual;
	/// <summary>
	/// While true, the condition phase can never set triggerActivated.
	/// </summary>
	public bool triggerDestroyed;
	
	/// <summary>
	/// Each Y check is inclusive: with a value of 3, a y of exactly 3 passes either check.
	/// </summary>
	public bool triggerYPositionLessOrEqual;
	public float triggerYPositionLessOrEqualValue;
	public bool triggerYPositionGreaterOrEqual;
	public float triggerYPositionGreaterOrEqualValue;
	
	/// <summary>
	/// Object whose AITurretScript, on it or on a child, must report FinishedAnimation before this
	/// condition passes.
	/// </summary>
	public GameObject triggerAnimationEndedDontDestroy;
	/// <summary>
	/// Set once the turret script has been found and cached in triggerAnimationEndedScript, so the
	/// search and the DontDestroyAtEndOfAnimation flagging run only once.
	/// </summary>
	bool triggerAnimationEnded;
	AITurretScript triggerAnimationEndedScript;
	
	public bool triggerCustomTalkEnded;
	public bool triggerCountdownEnded;
	
	public bool triggerPlayerEnteredVolume;
	/// <summary>
	/// Set by OnTriggerEnter and never cleared, so once the player has entered the volume the
	/// condition stays satisfied.
	/// </summary>
	bool playerEnteredVolume;
	
	public int triggerTotalMinersSavedGreaterOrEqual;
	public int triggerTotalMinersAbductedGreaterOrEqual;
	/// <summary>
	/// The 9999 default lets this check pass unless more than 9999 miners remain; the same default
	/// on the props-remaining limit works alike.
	/// </summary>
	public int triggerTotalMinersLeftLessOrEqual = 9999;
	public int triggerTotalMinersLeftGreaterOrEqual;
	public HealthScript.PropType triggerPropType; // if using this, don't use the other prop stuff
	public int triggerTotalPropsDestroyedGreaterOrEqual;
	public int triggerTotalPropsRemainingLessOrEqual = 9999;
	public int triggerTotalPowerupsCollectedGreaterOrEqual;
	public int triggerBulletPowerupsCollectedGreaterOrEqual;
	public int triggerBouncePowerupsCollectedGreaterOrEqual;
	public int triggerMissilePowerupsCollectedGreaterOrEqual;
	public int triggerBeamPowerupsCollectedGreaterOrEqual;
	public bool triggerTetherActive;
	
	/// <summary>
	/// Result of the first phase: it stays true once set, and while it is false the condition phase
	/// does not run at all.
	/// </summary>
	public bool inputActivated;
	// input can be set to two events and triggerActivated can be false, opening up a chance for an OR to let it become true
	public bool triggerActivated; 
	
	/// <summary>
	/// Set on every condition frame that evaluates a Y check, so a triggerActivated set on that
	/// frame is cleared at the start of the next Update and recomputed in the same call.
	/// </summary>
	bool clearActivatedNextFrame = false;
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		// hack to get "y position below X" to be seen by AND conditions
		if (clearActivatedNextFrame)
		{
			clearActivatedNextFrame = false;
			triggerActivated = false;
		}
		
		
		// Phase one runs until inputActivated is set; after that only the else branch runs, and
		// only until triggerActivated is true.
		if (!inputActivated)
		{
			// if an "and" trigger is not activated, set this one to false and quit the loop
			// if a "or" trigger is not activated, don't do anything to "allTriggersActivated"
			// if an "and" trigger is not activated and an "or" trigger is activated, don't turn off allTriggersActivated for this one, since the or makes it equal to true
			
			bool allTriggersActivated = true;
			
			// this stays false until we find an "and" trigger assigned to this one
			bool anyAndTriggersSet = false;
			
			// "and" triggers
			if (triggerInputAnd1 != null && allTriggersActivated)
			{
				// The component is looked up again on every frame this phase runs.
				TriggerScript andTrigger = triggerInputAnd1.GetComponent(typeof(TriggerScript)) as TriggerScript;
				if (andTrigger != null)
				{
					anyAndTriggersSet = true;
					if (!andTrigger.triggerActivated)
					{
						allTriggersActivated = false;
					}
				}
			}
			// Once an AND input has failed, the remaining AND slots are not examined, because the
			// result is already false.
			if (triggerInputAnd2 != null && allTriggersActivated)
			{
				TriggerScript andTrigger = triggerInputAnd2.GetComponent(typeof(TriggerScript)) as TriggerScript;
				if (andTrigger != null)
				{
					anyAndTriggersSet = true;
					if (!andTrigger.triggerActivated)
					{
						allTriggersActivated = false;
					}
				}
			}
			if (triggerInputAnd3 != null && allTriggersActivated)
			{
				TriggerScript andTrigger = triggerInputAnd3.GetComponent(typeof(TriggerScript)) as TriggerScript;
				if (andTrigger != null)
				{
					anyAndTriggersSet = true;
					if (!andTrigger.triggerActivated)
					{
						allTriggersActivated = false;
					}
				}
			}
			if (triggerInputAnd4 != null && allTriggersActivated)
			{
				TriggerScript andTrigger = triggerInputAnd4.GetComponent(typeof(TriggerScript)) as TriggerScript;
				if (andTrigger != null)
				{
					anyAndTriggersSet = true;
					if (!andTrigger.triggerActivated)
					{
						allTriggersActivated = false;
					}
				}
			}
			
			
			// "or" triggers
			// with no "and" triggers set, every "or" trigger must be checked
			if (!anyAndTriggersSet)
			{
				// With no usable AND inputs, each configured but inactive OR clears the result, so
				// if ORs exist and none is active the inputs fail; with no inputs configured at
				// all the result stays true and inputActivated is set on the first frame.
				if (triggerInputOr1 != null)
				{
					TriggerScript orTrigger = triggerInputOr1.GetComponent(typeof(TriggerScript)) as TriggerScript;
					if (orTrigger != null)
					{
						if (!orTrigger.triggerActivated)
						{
							allTriggersActivated = false;
						}
					}
				}
				if (triggerInputOr2 != null)
				{
					TriggerScript orTrigger = triggerInputOr2.GetComponent(typeof(TriggerScript)) as TriggerScript;
					if (orTrigger != null)
					{
						if (!orTrigger.triggerActivated)
						{
							allTriggersActivated = false;
						}
					}
				}
				if (triggerInputOr3 != null)
				{
					TriggerScript orTrigger = triggerInputOr3.GetComponent(typeof(TriggerScript)) as TriggerScript;
					if (orTrigger != null)
					{
						if (!orTrigger.triggerActivated)
						{
							allTriggersActivated = false;
						}
					}
				}
				if (triggerInputOr4 != null)
				{
					TriggerScript orTrigger = triggerInputOr4.GetComponent(typeof(TriggerScript)) as TriggerScript;
					if (orTrigger != null)
					{
						if (!orTrigger.triggerActivated)
						{
							allTriggersActivated = false;
						}
					}
				}
			}
			
			
			// any activated "or" trigger can still make this one true
			if (!anyAndTriggersSet || !allTriggersActivated)
			{
				// Any active OR then restores true. Example: And1 inactive and Or2 active gives
				// true; And1 active and no ORs set skips this block and keeps true; And1 inactive
				// and all ORs inactive stays false.
				if (triggerInputOr1 != null)
				{
					TriggerScript orTrigger = triggerInputOr1.GetComponent(typeof(TriggerScript)) as TriggerScript;
					if (orTrigger != null)
					{
						if (orTrigger.triggerActivated)
						{
							allTriggersActivated = true;
						}
					}
				}
				if (triggerInputOr2 != null)
				{
					TriggerScript orTrigger = triggerInputOr2.GetComponent(typeof(TriggerScript)) as TriggerScript;
					if (orTrigger != null)
					{
						if (orTrigger.triggerActivated)
						{
							allTriggersActivated = true;
						}
					}
				}
				if (triggerInputOr3 != null)
				{
					TriggerScript orTrigger = triggerInputOr3.GetComponent(typeof(TriggerScript)) as TriggerScript;
					if (orTrigger != null)
					{
						if (orTrigger.triggerActivated)
						{
							allTriggersActivated = true;
						}
					}
				}
				if (triggerInputOr4 != null)
				{
					TriggerScript orTrigger = triggerInputOr4.GetComponent(typeof(TriggerScript)) as TriggerScript;
					if (orTrigger != null)
					{
						if (orTrigger.triggerActivated)
						{
							allTriggersActivated = true;
						}
					}
				}
			}
			
			// inputActivated latches; because of the else-if, the condition checks start on the
			// next frame, not this one.
			if (allTriggersActivated)
			{
				inputActivated = true;
			}
		}
		
		else if (!triggerActivated)
		{
			// Every check below can only clear this flag, so activation needs all configured
			// conditions to pass in the same frame; unconfigured ones pass by their defaults.
			bool allTriggersActivated = true;
			
			
			currentTimeSeconds_DO_NOT_SET_THIS += Time.deltaTime;
			if (currentTimeSeconds_DO_NOT_SET_THIS < triggerTimeGreaterOrEqual)
			{
				allTriggersActivated = false;
			}
			if (AISpawnScript.TotalShipsSpawnedOnThisLevel < triggerTotalShipsSpawnedGreaterOrEqual)
			{
				allTriggersActivated = false;
			}
			if (AISpawnScript.TotalShipsDeletedOnThisLevel < triggerTotalShipsDeletedGreaterOrEqual)
			{
				allTriggersActivated = false;
			}
			if (AISpawnScript.TotalShipsDestroyedByPlayerOnThisLevel < triggerTotalShipsDestroyedByPlayerGreaterOrEqual)
			{
				allTriggersActivated = false;
			}
			if (triggerNumberOfShipsSpawnedGreaterOrEqual > 0)
			{
				AISpawnScript spawnScript = GetComponent(typeof(AISpawnScript)) as AISpawnScript;
				if (spawnScript != null)
				{
					if (spawnScript.TotalShipsSpawned < triggerNumberOfShipsSpawnedGreaterOrEqual)
					{
						allTriggersActivated = false;
					}
				}
				else
				{
					// This error repeats on every condition frame, and in that case this condition
					// does not hold activation back; the two checks below behave the same way.
					Debug.LogError("Trigger " + gameObject.name + " has triggerNumberOfShipsSpawnedGreaterOrEqual set but no AISpawnScript on the same object");
				}
			}
			if (triggerNumberOfShipsDeletedGreaterOrEqual > 0)
			{
				AISpawnScript spawnScript = GetComponent(typeof(AISpawnScript)) as AISpawnScript;
				if (spawnScript != null)
				{
					if (spawnScript.TotalShipsDeleted < triggerNumberOfShipsDeletedGreaterOrEqual)
					{
						allTriggersActivated = false;
					}
				}
				else
				{
					Debug.LogError("Trigger " + gameObject.name + " has triggerNumberOfShipsDeletedGreaterOrEqual set but no AISpawnScript on the same object");
				}
			}
			if (triggerNumberOfShipsDestroyedByPlayerGreaterOrEqual > 0)
			{
				AISpawnScript spawnScript = GetComponent(typeof(AISpawnScript)) as AISpawnScript;
				if (spawnScript != null)
				{
					if (spawnScript.TotalShipsDestroyedByPlayer < triggerNumberOfShipsDestroyedByPlayerGreaterOrEqual)
					{
						allTriggersActivated = false;
					}
				}
				else
				{
					Debug.LogError("Trigger " + gameObject.name + " has triggerNumberOfShipsDestroyedByPlayerGreaterOrEqual set but no AISpawnScript on the same object");
				}
			}
			
			// true is not a condition, but it's the default
			if (triggerDestroyed)
			{
				allTriggersActivated = false;
			}
			
			if (triggerYPositionLessOrEqual && transform != null)
			{
				float currentY = transform.position.y;
				if (currentY > triggerYPositionLessOrEqualValue)
				{
					allTriggersActivated = false;
				}
				// Queuing a clear makes triggerActivated follow the current position: if this
				// object moves back above the value, the next Update clears the flag and the
				// recheck in that same call leaves it false.
				clearActivatedNextFrame = true;
			}
			if (triggerYPositionGreaterOrEqual && transform != null)
			{
				float currentY = transform.position.y;
				if (currentY < triggerYPositionGreaterOrEqualValue)
				{
					allTriggersActivated = false;
				}
				clearActivatedNextFrame = true;
			}
			
			
			// The turret search repeats each frame until a turret is found; while none is found it
			// logs an error and this condition does not hold activation back.
			if (triggerAnimationEndedDontDestroy != null && !triggerAnimationEnded)
			{
				AITurretScript turretScript = triggerAnimationEndedDontDestroy.GetComponentInChildren(typeof(AITurretScript)) as AITurretScript;
				if (turretScript != null)
				{
					// if it's for a turret with animations, like a close animation, it will wait for the animation and save the script to check animation finished frame by frame
					triggerAnimationEnded = true;
					triggerAnimationEndedScript = turretScript;
					turretScript.DontDestroyAtEndOfAnimation = true;
				}
				else
				{
					Debug.LogError("Trigger " + gameObject.name + " has triggerAnimationEndedDontDestroy set to an object with no AITurretScript on it or its child nodes");
				}
			}
			if (triggerAnimationEnded)
			{
				// A cached script that compares equal to null, as a destroyed Unity object does,
				// keeps the trigger from activating.
				if (triggerAnimationEndedScript == null)
				{
					allTriggersActivated = false;
				}
				
				else if (!triggerAnimationEndedScript.FinishedAnimation)
				{
					allTriggersActivated = false;
				}
			}
			
			if (triggerCustomTalkEnded)
			{
				GUICustomTalkScript talkScript = GetComponent(typeof(GUICustomTalkScript)) as GUICustomTalkScript;
				if (talkScript != null)
				{
					if ( !talkScript.TalkEnded )
					{
						allTriggersActivated = false;
					}
				}
				else
				{
					Debug.LogError("Trigger " + gameObject.name + " has triggerCustomTalkEnded set but no GUICustomTalkScript on the same object");
				}
			}
			if (triggerCountdownEnded)
			{
				GUICountdownScript countdownScript = GetComponent(typeof(GUICountdownScript)) as GUICountdownScript;
				if (countdownScript != null)
				{
					if ( !countdownScript.CountdownFinished )
					{
						allTriggersActivated = false;
					}
				}
				else
				{
					Debug.LogError("Trigger " + gameObject.name + " has triggerCountdownEnded set but no GUICountdownScript on the same object");
				}
			}
			
			
			if (triggerPlayerEnteredVolume)
			{
				if (collider != null)
				{
					// The volume is made a non-solid trigger and hidden on each condition frame,
					// so OnTriggerEnter can fire for it.
					collider.isTrigger = true;
					if (renderer != null)
					{
						renderer.enabled = false;
					}
					
					// Entries that happened before inputActivated was set are ignored by
					// OnTriggerEnter and do not count here.
					if (!playerEnteredVolume)
					{
						allTriggersActivated = false;
					}
				}
				else
				{
					Debug.LogError("Trigger " + gameObject.name + " has triggerPlayerEnteredVolume set but no collider on the same node");
				}
			}
			
			
			if (MinerScript.TotalSavedOnThisLevel < triggerTotalMinersSavedGreaterOrEqual)
			{
				allTriggersActivated = false;
			}
			if (MinerScript.TotalAbductedOnThisLevel < triggerTotalMinersAbductedGreaterOrEqual)
			{
				allTriggersActivated = false;
			}
			
			// The two left-count thresholds bound the value from both sides; with 2 and 5 the
			// check passes only while 2 to 5 miners are left.
			if (MinerScript.TotalLeftOnThisLevel > triggerTotalMinersLeftLessOrEqual)
			{
				allTriggersActivated = false;
			}
			if (MinerScript.TotalLeftOnThisLevel < triggerTotalMinersLeftGreaterOrEqual)
			{
				allTriggersActivated = false;
			}
			
			// None turns off both prop checks.
			if (triggerPropType != HealthScript.PropType.None)
			{
				// Both prop checks use the destroyed and remaining counts for the chosen prop type
				// only.
				if (HealthScript.GetPropTypeDestroyed(triggerPropType) < triggerTotalPropsDestroyedGreaterOrEqual)
				{
					allTriggersActivated = false;
				}
				if (HealthScript.GetPropTypeRemaining(triggerPropType) > triggerTotalPropsRemainingLessOrEqual)
				{
					allTriggersActivated = false;
				}
			}
			
			// Power-up thresholds compare with static collection counts, and each default of 0
			// passes.
			if (PowerUpScript.NumCollectedTotal < triggerTotalPowerupsCollectedGreaterOrEqual)
			{
				allTriggersActivated = false;
			}
			if (PowerUpScript.NumCollectedBullet < triggerBulletPowerupsCollectedGreaterOrEqual)
			{
				allTriggersActivated = false;
			}
			if (PowerUpScript.NumCollectedBounce < triggerBouncePowerupsCollectedGreaterOrEqual)
			{
				allTriggersActivated = false;
			}
			if (PowerUpScript.NumCollectedMissile < triggerMissilePowerupsCollectedGreaterOrEqual)
			{
				allTriggersActivated = false;
			}
			if (PowerUpScript.NumCollectedBeam < triggerBeamPowerupsCollectedGreaterOrEqual)
			{
				allTriggersActivated = false;
			}
			
			if (triggerTetherActive)
			{
				TetherScript tetherScript = GetComponent(typeof(TetherScript)) as TetherScript;
				if (tetherScript != null)
				{
					if (!tetherScript.IsTetherActive)
					{
						allTriggersActivated = false;
					}
				}
				else
				{
					Debug.LogError("Trigger " + gameObject.name + " has triggerTetherActive set but no TetherScript on the same object");
				}
			}
			// Once set, the else-if stops all further evaluation, so the flag stays true unless a
			// Y check queued a clear.
			if (allTriggersActivated)
			{
				triggerActivated = true;
			}
		}
		
		
	}
	
	/// <summary>
	/// Records the player's entry into this volume for the player-entered condition.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
		// Entries before the inputs have completed are dropped, not remembered for later.
		if ( !inputActivated )
		{
			return;
		}
		
		
		if ( triggerPlayerEnteredVolume )
		{
			if (PlayerScript.PlayerObject != null)
			{
				Transform transformToSearch = other.transform;
				
				if (transformToSearch != null)
				{
					// Climbing to the root lets a hit on any child collider of the player count as
					// the player itself.
					while (transformToSearch.parent != null)
					{
						transformToSearch = transformToSearch.parent;
					}
					if (PlayerScript.PlayerObject == transformToSearch.gameObject)
					{
						playerEnteredVolume = true;
					}
				}
				
			}
		}
	}
}
