/*
 * Runs an AI gun that can fight for either side. Each instance adds itself to static turret, enemy
 * and human lists in Start and removes itself in OnDestroy; those lists feed both the per-frame
 * target search and the static homing lookups that bullets use. Each Update first handles two
 * holds, hide-until-trigger and no-fire-until-animation-ends, and applies them to the whole
 * hierarchy from the root transform. It then runs the spectre fade, then aims and fires at the
 * closest target that has a clear line of sight. A spawner calls PlayAnimation to place the turret
 * and start its clip, and the root is hidden or destroyed when that clip ends.
 */
using UnityEngine;
using System.Collections;

public class AITurretScript : MonoBehaviour
{
	public GameObject bullet;
	public float timeBetweenFireSeconds = 1.0f;
	public float maxFireDistance = 10.0f;
	public float maxTrackDistance = 10.0f;
	/// <summary>
	/// When set, the turret fires on every cooldown while it overlaps at least one fire-zone
	/// trigger, whether or not it has a target.
	/// </summary>
	public bool forceFireInsideFireZone = false;
	/// <summary>
	/// Counts the fire-zone triggers the turret overlaps: OnTriggerEnter raises it and
	/// OnTriggerExit lowers it, so leaving one of two overlapping zones keeps it positive.
	/// </summary>
	private int insideFireZoneCount = 0;
	public bool showOnRadar = true;
	public Color radarColor = Color.white;
	public bool canPickUpMiners = false;
	public bool canAttackPlayer = true;
	public bool canAttackAIHumans = true;
	public bool canAttackAIEnemies = true;
	public bool dontCollideWithPlayer = false;
	/// <summary>
	/// Guards the one-time collision setup done on the first Update.
	/// </summary>
	private bool initializedCollide = false;
	public bool isHuman = false;
	public GameObject warpInEffect;
	public GameObject warpOutEffect;
	public string warpOutEffectChildName;
	public GameObject hiddenAndPausedUntilThisTriggerActivated;
	/// <summary>
	/// True from Start until the linked trigger fires; while it holds, Update returns before aiming
	/// or firing.
	/// </summary>
	private bool hiddenAndPaused = false;
	/// <summary>
	/// Set by another turret's SetVisibilityRecursively when this object is hidden as part of that
	/// hierarchy; Update returns early while it holds.
	/// </summary>
	private bool hiddenAndPausedSubTurret = false;
	public bool cantFireUntilAnimationEnds = false;
	/// <summary>
	/// Set across a hierarchy by SetCantFireRecursively; while true, Update returns before aiming
	/// or firing.
	/// </summary>
	private bool cantFire = false;
	public bool spectreMode = false;
	public float spectreFadeTimeSeconds = 0.5f;
	public float spectreInvisMinSeconds = 0.3f;
	public float spectreInvisMaxSeconds = 2.0f;
	public float spectreVisMinSeconds = 2.0f;
	public float spectreVisMaxSeconds = 4.0f;
	/// <summary>
	/// Spectre state: invisFraction is 0 when fully visible and 1 when fully invisible. It moves
	/// toward invisAim, which flips between 0 and 1 each time invisAimCurrent reaches the randomly
	/// chosen invisAimMax seconds.
	/// </summary>
	private float spectreInvisFraction = 0.0f;
	private float spectreInvisAim = 0.0f;
	private float spectreInvisAimMax = 0.0f;
	private float spectreInvisAimCurrent = 0.0f;
	public bool DoShowOnRadar
	{
		get
		{
			return showOnRadar && !hiddenAndPaused && !hiddenAndPausedSubTurret;
		}
	}
	/// <summary>
	/// Past halfway into a fade-out the turret counts as hidden, so it neither fires nor picks up
	/// miners.
	/// </summary>
	private bool SpectreIsOn
	{
		get
		{
			return spectreInvisFraction > 0.5f;
		}
	}
	
	/// <summary>
	/// Layer indices looked up by name in the first Start and shared by all instances; -1 means not
	/// yet looked up.
	/// </summary>
	private static int bulletPlayerLayer = -1;
	private static int bulletAILayer = -1;
	private static int bulletAIShootableLayer = -1;
	private static int bulletAIIgnoreLayer = -1;
	private static int alienTechShipLayer = -1;
	private static int bulletHumanLayer = -1;
	private static int bulletHumanIgnoreLayer = -1;
	private static int ignoreRaycastLayer = -1;
	private static int playerBoundaryLayer = -1;
	/// <summary>
	/// Registries of live turrets, split by side; the target searches here read them, and other
	/// scripts read them through the properties below.
	/// </summary>
	private static ArrayList turretList = new ArrayList();
	private static ArrayList enemyList = new ArrayList();
	private static ArrayList humanList = new ArrayList();
	public static ArrayList TurretList
	{
		get
		{
			return turretList;
		}
	}
	public static ArrayList EnemyList
	{
		get
		{
			return enemyList;
		}
	}
	public static ArrayList HumanList
	{
		get
		{
			return humanList;
		}
	}
	/// <summary>
	/// Shows or hides an object and all its descendants by toggling renderers, GUI elements and
	/// colliders; an object carrying a Halo is deactivated outright. Each turret reached gets
	/// hiddenAndPausedSubTurret set so it stops acting, and the health bar object is followed as
	/// well as the child transforms.
	/// </summary>
	static void SetVisibilityRecursively(GameObject obj, bool visible)
	{
		if (obj.renderer != null)
		{
			obj.renderer.enabled = visible;
		}
		if (obj.guiText != null)
		{
			obj.guiText.enabled = visible;
		}
		if (obj.guiTexture != null)
		{
			obj.guiTexture.enabled = visible;
		}
		Component halo = obj.GetComponent("Halo");
		if (halo != null)
		{
			obj.active = visible;
		}
		AITurretScript turretScript = obj.GetComponent(typeof(AITurretScript)) as AITurretScript;
		if(turretScript != null)
		{
			turretScript.hiddenAndPausedSubTurret = !visible;
		}
		if(obj.collider != null)
		{
			obj.collider.enabled = visible;
		}
		HealthScript healthScript = obj.GetComponent(typeof(HealthScript)) as HealthScript;
		if(healthScript != null && healthScript.HealthBarObject != null)
		{
			AITurretScript.SetVisibilityRecursively(healthScript.HealthBarObject, visible);
		}
		for(int i = 0; i < obj.transform.childCount; i++)
		{
			AITurretScript.SetVisibilityRecursively(obj.transform.GetChild(i).gameObject, visible);
		}
	}
	/// <summary>
	/// Sets the alpha on every material in the hierarchy that has a _Color property; the spectre
	/// fade drives it.
	/// </summary>
	static void SetAlphaRecursively(GameObject obj, float alpha)
	{
		if(obj.renderer != null && obj.renderer.material.HasProperty("_Color"))
		{
			Color col = obj.renderer.material.color;
			col.a = alpha;
			obj.renderer.material.color = col;
		}
		for(int i = 0; i < obj.transform.childCount; i++)
		{
			AITurretScript.SetAlphaRecursively(obj.transform.GetChild(i).gameObject, alpha);
		}
	}
	/// <summary>
	/// Spreads the cantFire flag to every turret in the hierarchy, so one root can hold all its
	/// guns silent.
	/// </summary>
	static void SetCantFireRecursively(GameObject obj, bool cantFire)
	{
		AITurretScript turretScript = obj.GetComponent(typeof(AITurretScript)) as AITurretScript;
		if(turretScript != null)
		{
			turretScript.cantFire = cantFire;
		}
		for(int i = 0; i < obj.transform.childCount; i++)
		{
			AITurretScript.SetCantFireRecursively(obj.transform.GetChild(i).gameObject, cantFire);
		}
	}
	/// <summary>
	/// Empties the shared registries so turrets from the previous level stay out of the new level's
	/// searches.
	/// </summary>
	public static void NewLevelWasLoaded()
	{
		turretList.Clear();
		enemyList.Clear();
		humanList.Clear();
	}
	/// <summary>
	/// Caches layer indices and moves the turret to its side's ignore layer; enemies already on the
	/// Alien Tech Ship layer keep that layer. It then registers the turret in the shared lists,
	/// checks the miner pickup requirements and applies the starting hidden or no-fire state to the
	/// whole root hierarchy.
	/// </summary>
	void Start()
	{
		if(bulletPlayerLayer == -1)
		{
			bulletPlayerLayer = LayerMask.NameToLayer("Bullet Player");
		}
		if(bulletAILayer == -1)
		{
			bulletAILayer = LayerMask.NameToLayer("Bullet AI");
		}
		if(bulletAIShootableLayer == -1)
		{
			bulletAIShootableLayer = LayerMask.NameToLayer("Bullet AI Shootable");
		}
		if(bulletAIIgnoreLayer == -1)
		{
			bulletAIIgnoreLayer = LayerMask.NameToLayer("Bullet AI Ignore");
		}
		if(alienTechShipLayer == -1)
		{
			alienTechShipLayer = LayerMask.NameToLayer("Alien Tech Ship");
		}
		if(bulletHumanLayer == -1)
		{
			bulletHumanLayer = LayerMask.NameToLayer("Bullet Human");
		}
		if(bulletHumanIgnoreLayer == -1)
		{
			bulletHumanIgnoreLayer = LayerMask.NameToLayer("Bullet Human Ignore");
		}
		if(ignoreRaycastLayer == -1)
		{
			ignoreRaycastLayer = LayerMask.NameToLayer("Ignore Raycast");
		}
		if(playerBoundaryLayer == -1)
		{
			playerBoundaryLayer = LayerMask.NameToLayer("Player Boundary");
		}
		if(isHuman)
		{
			gameObject.layer = bulletHumanIgnoreLayer;
		}
		else if(gameObject.layer != alienTechShipLayer)
		{
			gameObject.layer = bulletAIIgnoreLayer;
		}
		if(!turretList.Contains(this))
		{
			turretList.Add(this);
		}
		if(isHuman)
		{
			if(!humanList.Contains(this))
			{
				humanList.Add(this);
			}
		}
		else
		{
			if(!enemyList.Contains(this))
			{
				enemyList.Add(this);
			}
		}
		// Miner pickup needs a kinematic Rigidbody; without one the feature is switched off and an
		// error is logged.
		if(canPickUpMiners)
		{
			if(rigidbody == null)
			{
				Debug.LogError("AITurret " + gameObject.name + " needs a Rigidbody component in order to pick up miners");
				canPickUpMiners = false;
			}
			if(rigidbody != null && !rigidbody.isKinematic)
			{
				Debug.LogError("AITurret " + gameObject.name + " needs isKinematic set on its Rigidbody component in order to pick up miners");
				canPickUpMiners = false;
			}
		}
		// Hiding takes precedence: when a trigger is linked, the cantFireUntilAnimationEnds hold
		// is not applied here.
		if(hiddenAndPausedUntilThisTriggerActivated != null)
		{
			hiddenAndPaused = true;
			// Climb to the topmost parent so the whole assembly is hidden, not just this node.
			Transform t = transform;
			while(t != null && t.parent != null)
			{
				t = t.parent;
			}
			AITurretScript.SetVisibilityRecursively(t.gameObject, false);
		}
		else if(cantFireUntilAnimationEnds)
		{
			cantFire = true;
			Transform t = transform;
			while(t != null && t.parent != null)
			{
				t = t.parent;
			}
			AITurretScript.SetCantFireRecursively(t.gameObject, true);
		}
	}
	/// <summary>
	/// Unregisters from every list and reports the removal to the spawn counters and the radar,
	/// whether the turret was shot or removed some other way.
	/// </summary>
	void OnDestroy()
	{
		if(turretList.Contains(this))
		{
			turretList.Remove(this);
		}
		if(enemyList.Contains(this))
		{
			enemyList.Remove(this);
		}
		if(humanList.Contains(this))
		{
			humanList.Remove(this);
		}
		AISpawnScript.IncrementShipsDeletedOnThisLevel();
		if(spawnScript != null)
		{
			spawnScript.IncrementShipsDeleted();
		}
		RadarBack.AITurretDestroyed(this);
	}
	/// <summary>
	/// Counts a player kill. When the spawner reports its whole wave killed by the player, drops
	/// the wave's reward power-up and flying score at the given position.
	/// </summary>
	public void DestroyedByPlayer(Vector3 position)
	{
		AISpawnScript.IncrementShipsDestroyedByPlayerOnThisLevel();
		if(spawnScript != null)
		{
			spawnScript.IncrementShipsDestroyedByPlayer();
			if(spawnScript.AllShipsInWaveDestroyedByPlayer())
			{
				if(spawnScript.powerUpIfAllDestroyedByPlayer != null)
				{
					GameObject powerupObj = Instantiate(spawnScript.powerUpIfAllDestroyedByPlayer) as GameObject;
					if(powerupObj != null)
					{
						powerupObj.transform.position = position;
					}
				}
				if(spawnScript.scoreIfAllDestroyedByPlayer > 0)
				{
					ScoreScript.AddFlyingScore(spawnScript.scoreIfAllDestroyedByPlayer, position, spawnScript.scoreTextStyle);
				}
			}
		}
	}
	private GameObject radarDot;
	public GameObject RadarDot
	{
		get
		{
			return radarDot;
		}
		set
		{
			radarDot = value;
		}
	}
	void Update()
	{
		// Player collisions are ignored from the first Update rather than from Start.
		if(!initializedCollide)
		{
			initializedCollide = true;
			if(dontCollideWithPlayer)
			{
				BulletScript.IgnoreCollisions(PlayerScript.PlayerObject, gameObject);
			}
		}
		// Stays hidden until the linked object's TriggerScript reports activation; a linked object
		// without a TriggerScript releases at once. On release the root is shown, its default
		// animation is played and the warp-in effect is spawned.
		if(hiddenAndPaused)
		{
			if(hiddenAndPausedUntilThisTriggerActivated != null)
			{
				TriggerScript trigger = hiddenAndPausedUntilThisTriggerActivated.GetComponent(typeof(TriggerScript)) as TriggerScript;
				if(trigger != null)
				{
					if(trigger.triggerActivated)
					{
						hiddenAndPaused = false;
					}
				}
				else
				{
					hiddenAndPaused = false;
				}
			}
			else
			{
				hiddenAndPaused = false;
			}
			if(hiddenAndPaused)
			{
				return;
			}
			Transform t = transform;
			while(t != null && t.parent != null)
			{
				t = t.parent;
			}
			AITurretScript.SetVisibilityRecursively(t.gameObject, true);
			animation.Play(PlayMode.StopAll);
			playingAnimation = true;
			if(warpInEffect != null)
			{
				GameObject effectObj = Instantiate(warpInEffect) as GameObject;
				if(effectObj != null)
				{
					effectObj.transform.position = transform.position;
				}
			}
		}
		// The no-fire hold ends when this turret's animation stops, and is then cleared for every
		// turret under the root.
		if(cantFireUntilAnimationEnds && cantFire && !animation.isPlaying)
		{
			cantFire = false;
			Transform t = transform;
			while(t != null && t.parent != null)
			{
				t = t.parent;
			}
			AITurretScript.SetCantFireRecursively(t.gameObject, false);
		}
		if(hiddenAndPausedSubTurret)
		{
			return;
		}
		if(cantFire)
		{
			return;
		}
		// The first pass has invisAimMax 0, so the aim flips to 1 and the turret begins by fading
		// out. Invisible spells last between spectreInvisMin and spectreInvisMax seconds, visible
		// ones between spectreVisMin and spectreVisMax. With spectreFadeTimeSeconds 0.5 and 0.1 s
		// frames, the fraction moves 0.2 per frame, so a full fade takes five frames.
		if(spectreMode)
		{
			spectreInvisAimCurrent += Time.deltaTime;
			if(spectreInvisAimCurrent >= spectreInvisAimMax)
			{
				if(spectreInvisAim > 0.5f)
				{
					spectreInvisAim = 0.0f;
					spectreInvisAimMax = spectreVisMinSeconds + Random.value * (spectreVisMaxSeconds - spectreVisMinSeconds);
					spectreInvisAimCurrent = 0.0f;
				}
				else
				{
					spectreInvisAim = 1.0f;
					spectreInvisAimMax = spectreInvisMinSeconds + Random.value * (spectreInvisMaxSeconds - spectreInvisMinSeconds);
					spectreInvisAimCurrent = 0.0f;
				}
			}
			if(spectreInvisFraction < spectreInvisAim)
			{
				spectreInvisFraction += Time.deltaTime / spectreFadeTimeSeconds;
				if(spectreInvisFraction > spectreInvisAim)
				{
					spectreInvisFraction = spectreInvisAim;
				}
			}
			else if(spectreInvisFraction > spectreInvisAim)
			{
				spectreInvisFraction -= Time.deltaTime / spectreFadeTimeSeconds;
				if(spectreInvisFraction < spectreInvisAim)
				{
					spectreInvisFraction = spectreInvisAim;
				}
			}
			AITurretScript.SetAlphaRecursively(gameObject, 1.0f - spectreInvisFraction);
		}
		// The cooldown counts down every frame, and DoFire resets it.
		if(currentFireWaitSeconds > 0.0f)
		{
			currentFireWaitSeconds -= Time.deltaTime;
		}
		GameObject targetObj = null;
		if(isHuman)
		{
			targetObj = FindTargetForHuman();
		}
		else
		{
			targetObj = FindTargetForEnemy();
		}
		// Distance uses only X and Y. The target searches accept only dist < maxTrackDistance, so
		// the tracking check below always passes for a found target.
		if(targetObj != null)
		{
			float dx = targetObj.transform.position.x - transform.position.x;
			float dy = targetObj.transform.position.y - transform.position.y;
			float dist = Mathf.Sqrt(dx*dx+dy*dy);
			if(dist <= maxTrackDistance)
			{
				if(dist > 0.0f)
				{
					float upX = dx / dist;
					float upY = dy / dist;
					// Forward stays +Z and the up axis points at the target, which turns the
					// turret in the XY plane to face it.
					transform.rotation = Quaternion.LookRotation(new Vector3(0, 0, 1), new Vector3(upX, upY, 0));
				}
				if(currentFireWaitSeconds <= 0.0f && dist <= maxFireDistance && !SpectreIsOn)
				{
					// Both objects move to Ignore Raycast for the linecast so neither blocks its
					// own line; their layers are restored afterwards whether or not the turret
					// fires.
					int targetLayer = targetObj.layer;
					int ownLayer = gameObject.layer;
					targetObj.layer = ignoreRaycastLayer;
					gameObject.layer = ignoreRaycastLayer;
					// The mask starts from every layer except the sign bit, then drops the bullet
					// layers, the boundary layer and this side's own ignore layers, so only
					// scenery and other ships block the shot; enemies also see through the Alien
					// Tech Ship layer.
					int lineOfSightMask = int.MaxValue;
					lineOfSightMask &= ~(1 << (ignoreRaycastLayer & 31));
					lineOfSightMask &= ~(1 << (bulletPlayerLayer & 31));
					lineOfSightMask &= ~(1 << (bulletAILayer & 31));
					lineOfSightMask &= ~(1 << (bulletAIShootableLayer & 31));
					lineOfSightMask &= ~(1 << (bulletHumanLayer & 31));
					lineOfSightMask &= ~(1 << (playerBoundaryLayer & 31));
					if(isHuman)
					{
						lineOfSightMask &= ~(1 << (bulletHumanIgnoreLayer & 31));
					}
					else
					{
						lineOfSightMask &= ~(1 << (bulletAIIgnoreLayer & 31));
						lineOfSightMask &= ~(1 << (alienTechShipLayer & 31));
					}
					if(!Physics.Linecast(gameObject.transform.position, targetObj.transform.position, lineOfSightMask))
					{
						DoFire();
					}
					targetObj.layer = targetLayer;
					gameObject.layer = ownLayer;
				}
			}
		}
		// Fire-zone firing ignores targets and line of sight. After a DoFire above in the same
		// frame the cooldown is positive again, so it fires twice only if timeBetweenFireSeconds
		// is zero or less.
		if(forceFireInsideFireZone && insideFireZoneCount > 0 && currentFireWaitSeconds <= 0.0f && !SpectreIsOn)
		{
			DoFire();
		}
		// Miner pickup also needs animatePhysics on the Animation; without it the feature is
		// switched off for later frames.
		if(canPickUpMiners && !SpectreIsOn)
		{
			if(animation != null && !animation.animatePhysics)
			{
				Debug.LogError("AITurret " + gameObject.name + " needs animatePhysics set on its Animation component in order to pick up miners");
				canPickUpMiners = false;
			}
			MinerScript.TestAIPickUpAll(gameObject, isHuman);
		}
		// Runs once the animation started by PlayAnimation or by the trigger release has stopped.
		// Spawns the warp-out effect at the named child, or at the turret when no name is set or
		// none matches. Then hides the whole root if DontDestroyAtEndOfAnimation is set, otherwise
		// destroys it.
		if(playingAnimation && !animation.isPlaying)
		{
			finishedAnimation = true;
			if(warpOutEffect != null)
			{
				GameObject effectObj = Instantiate(warpOutEffect) as GameObject;
				if(effectObj != null)
				{
					if(!string.IsNullOrEmpty(warpOutEffectChildName))
					{
						Transform child = transform.Find(warpOutEffectChildName);
						if(child != null)
						{
							effectObj.transform.position = child.position;
						}
						else
						{
							Debug.LogError("Child " + warpOutEffectChildName + " not found so using current node for warp out effect!");
							effectObj.transform.position = transform.position;
						}
					}
					else
					{
						effectObj.transform.position = transform.position;
					}
				}
			}
			Transform t = transform;
			while(t != null && t.parent != null)
			{
				t = t.parent;
			}
			if(DontDestroyAtEndOfAnimation)
			{
				AITurretScript.SetVisibilityRecursively(t.gameObject, false);
				isHiddenAtEndOfAnimation = true;
			}
			else
			{
				Destroy(t.gameObject);
			}
		}
		// When the spawner's kill-all trigger fires, the root and its children are destroyed
		// through HealthScript.
		if(spawnScript != null && spawnScript.destroyAllSpawnsWhenThisTriggerActivated != null)
		{
			TriggerScript trigger = spawnScript.destroyAllSpawnsWhenThisTriggerActivated.GetComponent(typeof(TriggerScript)) as TriggerScript;
			if(trigger != null && trigger.triggerActivated)
			{
				Transform t = transform;
				while(t != null && t.parent != null)
				{
					t = t.parent;
				}
				HealthScript.DestroyMeRecursively(t.gameObject, true, false);
			}
		}
	}
	/// <summary>
	/// Spawns one bullet tagged with this turret's side and allowed targets, and restarts the
	/// cooldown even when no bullet prefab is set.
	/// </summary>
	void DoFire()
	{
		if(bullet != null)
		{
			GameObject bulletObj = Instantiate(bullet) as GameObject;
			if(bulletObj != null)
			{
				BulletScript bulletScript = bulletObj.GetComponent(typeof(BulletScript)) as BulletScript;
				if(bulletScript != null)
				{
					bulletScript.CreatedBy(gameObject, false, isHuman, canAttackPlayer, canAttackAIEnemies, canAttackAIHumans);
				}
			}
		}
		currentFireWaitSeconds = timeBetweenFireSeconds;
	}
	
	/// <summary>
	/// Humans target only enemy turrets. The score is maxTrackDistance minus distance, so the
	/// closest wins, and anything at or beyond maxTrackDistance is skipped. Returns null when
	/// nothing qualifies.
	/// </summary>
	public GameObject FindTargetForHuman()
	{
		float bestScore = 0.0f;
		GameObject bestTarget = null;
		if(canAttackAIEnemies)
		{
			foreach(AITurretScript script in enemyList)
			{
				float dx = script.transform.position.x - transform.position.x;
				float dy = script.transform.position.y - transform.position.y;
				float dist = Mathf.Sqrt(dx*dx+dy*dy);
				if(dist < maxTrackDistance)
				{
					float score = maxTrackDistance - dist;
					if(score > bestScore)
					{
						bestScore = score;
						bestTarget = script.gameObject;
					}
				}
			}
		}
		return bestTarget;
	}
	/// <summary>
	/// Enemies compare the player, unless it is warping in, with human turrets using the same
	/// closest-wins score. Example with maxTrackDistance 10: the player at 4 scores 6, while a
	/// human at 3 scores 7 and is chosen.
	/// </summary>
	public GameObject FindTargetForEnemy()
	{
		float bestScore = 0.0f;
		GameObject bestTarget = null;
		if(canAttackPlayer && PlayerScript.PlayerObject != null && PlayerScript.PlayerObjectScript != null && !PlayerScript.PlayerObjectScript.WarpInActive)
		{
			float dx = PlayerScript.PlayerObject.transform.position.x - transform.position.x;
			float dy = PlayerScript.PlayerObject.transform.position.y - transform.position.y;
			float dist = Mathf.Sqrt(dx*dx+dy*dy);
			if(dist < maxTrackDistance)
			{
				bestScore = maxTrackDistance - dist;
				bestTarget = PlayerScript.PlayerObject;
			}
		}
		if(canAttackAIHumans)
		{
			foreach(AITurretScript script in humanList)
			{
				float dx = script.transform.position.x - transform.position.x;
				float dy = script.transform.position.y - transform.position.y;
				float dist = Mathf.Sqrt(dx*dx+dy*dy);
				if(dist < maxTrackDistance)
				{
					float score = maxTrackDistance - dist;
					if(score > bestScore)
					{
						bestScore = score;
						bestTarget = script.gameObject;
					}
				}
			}
		}
		return bestTarget;
	}
	
	/// <summary>
	/// The bullet scores each candidate; only a score above zero can be chosen, and the highest
	/// wins.
	/// </summary>
	public static GameObject FindTargetForPlayerHoming(BulletScript bulletScript)
	{
		float bestScore = 0.0f;
		GameObject bestTarget = null;
		foreach(AITurretScript script in enemyList)
		{
			float score = bulletScript.HomingScoreTarget(script.gameObject);
			if(score > bestScore)
			{
				bestScore = score;
				bestTarget = script.gameObject;
			}
		}
		return bestTarget;
	}
	public static GameObject FindTargetForHumanHoming(BulletScript bulletScript, bool canAttackAIEnemies)
	{
		float bestScore = 0.0f;
		GameObject bestTarget = null;
		if(canAttackAIEnemies)
		{
			foreach(AITurretScript script in enemyList)
			{
				float score = bulletScript.HomingScoreTarget(script.gameObject);
				if(score > bestScore)
				{
					bestScore = score;
					bestTarget = script.gameObject;
				}
			}
		}
		return bestTarget;
	}
	/// <summary>
	/// The player is taken first with whatever score it gets, even zero or less, so a human
	/// replaces it only by scoring strictly higher.
	/// </summary>
	public static GameObject FindTargetForEnemyHoming(BulletScript bulletScript, bool canAttackPlayer, bool canAttackAIHumans)
	{
		float bestScore = 0.0f;
		GameObject bestTarget = null;
		if(canAttackPlayer && PlayerScript.PlayerObject != null && PlayerScript.PlayerObjectScript != null && !PlayerScript.PlayerObjectScript.WarpInActive)
		{
			bestScore = bulletScript.HomingScoreTarget(PlayerScript.PlayerObject);
			bestTarget = PlayerScript.PlayerObject;
		}
		if(canAttackAIHumans)
		{
			foreach(AITurretScript script in humanList)
			{
				float score = bulletScript.HomingScoreTarget(script.gameObject);
				if(score > bestScore)
				{
					bestScore = score;
					bestTarget = script.gameObject;
				}
			}
		}
		return bestTarget;
	}
	
	/// <summary>
	/// Animation state read by other scripts: playing is set when a clip starts, finished is set
	/// when it stops, and hidden is set when the root was hidden instead of destroyed.
	/// </summary>
	private bool playingAnimation = false;
	public bool PlayingAnimation
	{
		get
		{
			return playingAnimation;
		}
	}
	private bool finishedAnimation = false;
	public bool FinishedAnimation
	{
		get
		{
			return finishedAnimation;
		}
	}
	private bool dontDestroyAtEndOfAnimation = false;
	public bool DontDestroyAtEndOfAnimation
	{
		get
		{
			return dontDestroyAtEndOfAnimation;
		}
		set
		{
			dontDestroyAtEndOfAnimation = value;
		}
	}
	private bool isHiddenAtEndOfAnimation = false;
	public bool IsHiddenAtEndOfAnimation
	{
		get
		{
			return isHiddenAtEndOfAnimation;
		}
	}
	private AISpawnScript spawnScript = null;
	/// <summary>
	/// A spawner calls this to bind itself, move the turret to the spawner's position and start a
	/// clip: the given clip, added under its own name, or else the named clip. With neither,
	/// playingAnimation stays false and the end-of-animation handling never runs.
	/// </summary>
	public void PlayAnimation(AISpawnScript spawnScript, AnimationClip animationClip, string animationName)
	{
		this.spawnScript = spawnScript;
		gameObject.transform.position = spawnScript.gameObject.transform.position;
		if(animationClip)
		{
			animation.AddClip(animationClip, animationClip.name);
			animation.Play(animationClip.name, PlayMode.StopAll);
			playingAnimation = true;
		}
		else if(!string.IsNullOrEmpty(animationName))
		{
			animation.Play(animationName, PlayMode.StopAll);
			playingAnimation = true;
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		// Fire-zone entries are counted only while forceFireInsideFireZone is set.
		if(forceFireInsideFireZone)
		{
			AIFireZoneScript fireZoneScript = other.GetComponent(typeof(AIFireZoneScript)) as AIFireZoneScript;
			if(fireZoneScript != null)
			{
				insideFireZoneCount += 1;
			}
		}
	}
	void OnTriggerExit(Collider other)
	{
		if(forceFireInsideFireZone)
		{
			AIFireZoneScript fireZoneScript = other.GetComponent(typeof(AIFireZoneScript)) as AIFireZoneScript;
			if(fireZoneScript != null)
			{
				insideFireZoneCount -= 1;
			}
		}
	}
	/// <summary>
	/// Seconds left before the next shot; zero or below means ready.
	/// </summary>
	private float currentFireWaitSeconds = 0.0f;
}
