/*
 * Drives the game as a frame-by-frame state machine on one object that survives scene loads. Each
 * Update reads and clears the shared EndLevel request, picks the next Mode, runs exit work for the
 * old mode and entry work for the new one, which is mostly loading scenes. Other scripts steer it
 * through static properties: they set the names to load and LevelComplete or GameComplete, then
 * raise EndLevel. The class also gates touch input, keeps per-level completion and best scores
 * saved to PlayerPrefs, and fans out a reset to other scripts after each scene load.
 */
using UnityEngine;

public class MainScript : MonoBehaviour {
	
	private const int currentVersion = 0;
	
	public enum Mode
	{
		Start,
		Starfire,
		Attract,
		PlanetSelect,
		LevelSelect,
		LevelBriefing,
		Level,
		LevelWaitWarpOut,
		LevelWaitCompleteClose,
		GameComplete,
	}
	
	/// <summary>
	/// The integer values index levelData and form the PlayerPrefs keys, and LevelEnabled unlocks
	/// each level from the one just before it, so reordering changes both saved data and unlock
	/// order.
	/// </summary>
	public enum Levels
	{
		Unknown,			// 0
		Tutorial1,			// 1
		Tutorial2,			// 2
		Tutorial3,			// 3
		Tutorial4,			// 4
		AlienInvaders,		// 5
		TurretTwist,		// 6
		HostileHangers,		// 7
		MaximumProtection,	// 8
		SmeltingRescue,		// 9
		ManicMiners,		// 10
		DangerousDescent,	// 11
		CoreCountdown,		// 12
		MindThoseMines,		// 13
		BigBadBossFight,	// 14
		
		NumberOfLevels		// 15
	}
	
	public enum Planets
	{
		Unknown,
		Snow,
		Ruins,
		Lava,
		
		NumberOfPlanets
	}
	
	struct LevelData
	{
		public int complete;
		public int bestScore;
	}
	
	private static MainScript theMainScript = null;
	
	/// <summary>
	/// Static, so the mode survives scene loads; currentModeFrames counts Updates since the mode
	/// was entered and is reset to 0 on each change.
	/// </summary>
	private static Mode currentMode = Mode.Start;
	private static int currentModeFrames = 0;
	public static Mode CurrentMode { get { return currentMode; } }
	public static int CurrentModeFrames { get { return currentModeFrames; } }
	
	/// <summary>
	/// Read and cleared at the top of each Update, so a request raised by any script is acted on
	/// once, by whichever mode is current at that moment.
	/// </summary>
	private static bool endLevel = false;
	public static bool EndLevel { get { return endLevel; } set { endLevel = value; } }
	
	/// <summary>
	/// The ToLoad names are set by other scripts before EndLevel; entering Level copies them into
	/// the This values below and empties them.
	/// </summary>
	private static string levelBriefingToLoad = string.Empty;
	public static string LevelBriefingToLoad { get { return levelBriefingToLoad; } set { levelBriefingToLoad = value; } }
	
	private static string levelObjectivesToLoad = string.Empty;
	public static string LevelObjectivesToLoad { get { return levelObjectivesToLoad; } set { levelObjectivesToLoad = value; } }
	
	private static string levelToLoad = string.Empty;
	public static string LevelToLoad { get { return levelToLoad; } set { levelToLoad = value; } }
	
	private static bool levelComplete = false;
	public static bool LevelComplete { get { return levelComplete; } set { levelComplete = value; } }
	
	private static bool gameComplete = false;
	public static bool GameComplete { get { return gameComplete; } set { gameComplete = value; } }
	
	private static string thisLevelBriefing = string.Empty;
	public static string ThisLevelBriefing { get { return thisLevelBriefing; } }
	
	private static string thisLevelObjectives = string.Empty;
	public static string ThisLevelObjectives { get { return thisLevelObjectives; } }
	
	private static string thisLevel = string.Empty;
	public static string ThisLevel { get { return thisLevel; } }
	
	/// <summary>
	/// Saved on leaving LevelSelect and put back by OnLevelWasLoaded when the LevelSelect scene
	/// loads again.
	/// </summary>
	private static float levelSelectTotalX = 0;
	private static float levelSelectTotalY = 0;
	
	/// <summary>
	/// LevelWaitWarpOut waits as long as this is non-null, and a destroyed Unity object compares
	/// equal to null.
	/// </summary>
	private static GameObject waitWarpOutEffect = null;
	
	/// <summary>
	/// Returns false and logs an error for the ten scene names this class loads itself, and true
	/// for anything else, including an empty string.
	/// </summary>
	public static bool VerifyLevelOKToSetAsBriefingOrLevel(string name, string context)
	{
		if (name == "MainScene" ||
			name == "MenuScene" ||
			name == "creditsScene" ||
			name == "StarfireScene" ||
			name == "AttractScene" ||
			name == "PlanetSelectScene" ||
			name == "LevelSelectScene" ||
			name == "levelCompleteScene" ||
			name == "levelGameOverScene" ||
			name == "endGameCompleteScene")
		{
			Debug.LogError("You must not set " + name + " " + context);
			return false;
		}
		
		return true;
	}
	
	public GameObject MusicAttractAndPlanetSelect;
	private GameObject musicAttractAndPlanetSelectObject;
	
	public GameObject MusicLevelSelectAndLevelBriefing;
	private GameObject musicLevelSelectAndLevelBriefingObject;
	
	#region Touch
	
	/// <summary>
	/// While set, TouchCount reports 0; Update clears it only on a frame with no finger down, so
	/// the touch that opened or closed the menu is not seen by the buttons until it lifts.
	/// </summary>
	private static bool touchWaitForRelease = false;
	private static int touchWaitOneFrame = 0;
	
	public static void TouchWaitForRelease()
	{
		touchWaitForRelease = true;
	}
	
	/// <summary>
	/// Setting true stores 1, and MainScript's next Update decrements it to 0, so the flag reads
	/// true until that Update.
	/// </summary>
	public static bool TouchWaitOneFrame
	{
		get { return touchWaitOneFrame != 0; }
		set { touchWaitOneFrame = value ? 1 : 0; }
	}
	
	public static int TouchCount()
	{
		if (touchWaitForRelease)
		{
			return 0;
		}
		else
		{
			return RealTouchCount();
		}
	}
	
	private static int RealTouchCount()
	{
		return Input.touchCount;
	}
	
	public static void TouchGet(
		int index, 
		out Vector2 position,
		out int id,
		out bool isNew,
		out bool isEnd)
	{
		Touch thisTouch = Input.GetTouch(index);
		
		position = thisTouch.position;
		id = thisTouch.fingerId;
		isNew = (thisTouch.phase == TouchPhase.Began);
		isEnd = (thisTouch.phase == TouchPhase.Ended);
	}
	
	#endregion
	
	void Start()
	{
		DontDestroyOnLoad(gameObject);
		
		if (theMainScript != null)
		{
			Debug.LogError("MEGA ERROR!!! MainScript has been created twice!!!");
		}
		theMainScript = this;
		
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
	
	void Update ()
	{
		if (touchWaitOneFrame > 0)
		{
			--touchWaitOneFrame;
		}
		
		if (touchWaitForRelease)
		{
			if (RealTouchCount() == 0)
			{
				touchWaitForRelease = false;
			}
		}
		
		Mode newMode = currentMode;
		bool thisEndLevel = endLevel;
		endLevel = false;
		
		++currentModeFrames;
		
		switch (currentMode)
		{
		case Mode.Start:
			GameLoad();
			newMode = Mode.Starfire;
			break;
		case Mode.Starfire:
			if (thisEndLevel)
			{
				newMode = Mode.Attract;
			}
			break;
		case Mode.Attract:
			if (MusicAttractAndPlanetSelect != null && musicAttractAndPlanetSelectObject == null)
			{
				musicAttractAndPlanetSelectObject = Instantiate(MusicAttractAndPlanetSelect) as GameObject;
				DontDestroyOnLoad(musicAttractAndPlanetSelectObject);
			}
			if (thisEndLevel)
			{
				newMode = Mode.PlanetSelect;
			}
			break;
		case Mode.PlanetSelect:
			if (thisEndLevel)
			{
				newMode = Mode.LevelSelect;
			}
			break;
		case Mode.LevelSelect:
			if (MusicLevelSelectAndLevelBriefing != null && musicLevelSelectAndLevelBriefingObject == null)
			{
				musicLevelSelectAndLevelBriefingObject = Instantiate(MusicLevelSelectAndLevelBriefing) as GameObject;
				DontDestroyOnLoad(musicLevelSelectAndLevelBriefingObject);
			}
			// The briefing comes first only when a briefing name is set; otherwise the level named
			// in LevelToLoad loads directly.
			if (thisEndLevel)
			{
				if (!string.IsNullOrEmpty(levelBriefingToLoad))
				{
					newMode = Mode.LevelBriefing;
				}
				else
				{
					newMode = Mode.Level;
				}
			}
			break;
		case Mode.LevelBriefing:
			if (thisEndLevel)
			{
				newMode = Mode.Level;
			}
			break;
		case Mode.Level:
			if (thisEndLevel)
			{
				// Saving as soon as the end request is seen persists any LevelCompleted call made
				// during the level.
				GameSave();
				
				// If the player is alive and it's not a level over bam!
				// Play warp out, hide player, then wait for it to finish
				waitWarpOutEffect = null;
				// With a dead player or no warp effect configured, waitWarpOutEffect stays null
				// and the next Update leaves LevelWaitWarpOut at once.
				if (!PlayerScript.IsDead)
				{
					if (PlayerScript.PlayerObject != null &&
						PlayerScript.PlayerObjectScript != null &&
						PlayerScript.PlayerObjectScript.warpOutEffect != null)
					{
						waitWarpOutEffect = Instantiate(PlayerScript.PlayerObjectScript.warpOutEffect) as GameObject;
						if (waitWarpOutEffect != null)
						{
							waitWarpOutEffect.transform.position = PlayerScript.PlayerObject.transform.position;
						}
		
						// Play sound effects
						if (PlayerScript.PlayerObjectScript.warpOutSFX != null)
						{
							AudioSource.PlayClipAtPoint(PlayerScript.PlayerObjectScript.warpOutSFX,
								PlayerScript.PlayerObject.transform.position,
								PlayerScript.PlayerObjectScript.warpOutSFXVolume);
						}
					}
				}
				newMode = Mode.LevelWaitWarpOut;
			}
			break;
		case Mode.LevelWaitWarpOut:
			if (waitWarpOutEffect != null)
			{
				if (PlayerScript.PlayerObject != null)
				{
					waitWarpOutEffect.transform.position = PlayerScript.PlayerObject.transform.position;
				}
			}
			else
			{
				// Warp out particle system is over
				
				if (PlayerScript.PlayerObject != null &&
					PlayerScript.PlayerObjectScript != null &&
					PlayerScript.PlayerObjectScript.warpOutEffect != null)
				{
					// The player is hidden only when a warp effect was configured, and the
					// complete screen is shown only when LevelComplete was set; if nothing else
					// has made it visible, the following mode moves on at its first Update.
					HealthScript.SetVisibilityRecursively(PlayerScript.PlayerObject, false);
				}
				
				// Make the complete or game over effect appear?
				if (levelComplete)
				{
					LevelCompleteScript.Visible = true;
				}
				
				// Always do this though
				newMode = Mode.LevelWaitCompleteClose;
			}
			break;
		case Mode.LevelWaitCompleteClose:
			// Entering Level emptied the ToLoad values, so the choice here rests on what was set
			// during the level: a set LevelToLoad without a briefing loads that level directly,
			// and nothing set returns to LevelSelect.
			if (LevelCompleteScript.Visible == false)
			{
				if (gameComplete)
				{
					newMode = Mode.GameComplete;
				}
				else
				{
					if (!string.IsNullOrEmpty(levelBriefingToLoad))
					{
						newMode = Mode.LevelBriefing;
					}
					else if (!string.IsNullOrEmpty(levelToLoad))
					{
						newMode = Mode.Level;
					}
					else
					{
						newMode = Mode.LevelSelect;
					}
				}
			}
			break;
		case Mode.GameComplete:
			if (thisEndLevel)
			{
				newMode = Mode.Attract;
			}
			break;
		}
		
		if (newMode != currentMode)
		{
			switch (currentMode)
			{
			case Mode.Start:
				break;
			case Mode.Starfire:
				break;
			case Mode.Attract:
				break;
			case Mode.PlanetSelect:
				// The attract music, created in Attract, plays on through PlanetSelect and is
				// destroyed only when PlanetSelect is left.
				if (musicAttractAndPlanetSelectObject != null)
				{
					DestroyImmediate(musicAttractAndPlanetSelectObject);
					musicAttractAndPlanetSelectObject = null;
				}
				break;
			case Mode.LevelSelect:
				levelSelectTotalX = GUICameraScrollGlobal.TotalX;
				levelSelectTotalY = GUICameraScrollGlobal.TotalY;
				break;
			case Mode.LevelBriefing:
				break;
			case Mode.Level:
				// Runs on every exit from Level, which always leads into LevelWaitWarpOut.
				ObjectivesScript.LevelEnded();
				break;
			case Mode.LevelWaitWarpOut:
				break;
			case Mode.LevelWaitCompleteClose:
				break;
			case Mode.GameComplete:
				break;
			}
			
			currentMode = newMode;
			currentModeFrames = 0;
			
			switch (currentMode)
			{
			case Mode.Start:
				break;
			case Mode.Starfire:
				Application.LoadLevel("MenuScene");
				Application.LoadLevel("creditsScene");
				Application.LoadLevel("levelCompleteScene");
				Application.LoadLevel("levelGameOverScene");
				Application.LoadLevel("StarfireScene");
				break;
			case Mode.Attract:
				Application.LoadLevel("AttractScene");
				break;
			case Mode.PlanetSelect:
				Application.LoadLevel("PlanetSelectScene");
				break;
			case Mode.LevelSelect:
				Application.LoadLevel("LevelSelectScene");
				break;
			case Mode.LevelBriefing:
				Application.LoadLevel(levelBriefingToLoad);
				break;
			case Mode.Level:
				if (musicLevelSelectAndLevelBriefingObject != null)
				{
					DestroyImmediate(musicLevelSelectAndLevelBriefingObject);
					musicLevelSelectAndLevelBriefingObject = null;
				}
				if (!string.IsNullOrEmpty(levelObjectivesToLoad))
				{
					Application.LoadLevel(levelObjectivesToLoad);
				}
				Application.LoadLevel(levelToLoad);
				// The This values keep the started level's names after the ToLoad values are
				// cleared, and LevelComplete and GameComplete start false for each level.
				thisLevelBriefing = levelBriefingToLoad;
				thisLevelObjectives = levelObjectivesToLoad;
				thisLevel = levelToLoad;
				
				levelBriefingToLoad = string.Empty;
				levelObjectivesToLoad = string.Empty;
				levelToLoad = string.Empty;
				levelComplete = false;
				gameComplete = false;
				break;
			case Mode.LevelWaitWarpOut:
				break;
			case Mode.LevelWaitCompleteClose:
				break;
			case Mode.GameComplete:
				Application.LoadLevel("endGameCompleteScene");
				gameComplete = false;
				break;
			}
		}
	}
	
	/// <summary>
	/// The engine sends this once each load has destroyed the old scene's objects and before the new
	/// scene's scripts start, so their OnDestroy counts fall to the old level.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		NewLevelWasLoaded();
		// Restoring after NewLevelWasLoaded means the GUICameraScrollGlobal reset inside it runs
		// first and the saved totals are written last.
		if (currentMode == Mode.LevelSelect)
		{
			GUICameraScrollGlobal.TotalX = levelSelectTotalX;
			GUICameraScrollGlobal.TotalY = levelSelectTotalY;
		}
	}
	
	/// <summary>
	/// Each call clears per-scene static state in another script, such as MinerRunAreaScript's list
	/// of areas, so objects of the old scene are not found in the new one.
	/// </summary>
	private static void NewLevelWasLoaded()
	{
		AISpawnScript.NewLevelWasLoaded();
		AITurretScript.NewLevelWasLoaded();
		GUICustomTalkScript.NewLevelWasLoaded();
		HealthScript.NewLevelWasLoaded();
		MinerRunAreaScript.NewLevelWasLoaded();
		MinerScript.NewLevelWasLoaded();
		PlayerBombIconScript.NewLevelWasLoaded();
		PlayerExtraLifeScript.NewLevelWasLoaded();
		PlayerFireScript.NewLevelWasLoaded();
		PowerUpScript.NewLevelWasLoaded();
		RadarVisibleObject.NewLevelWasLoaded();
		ScoreScript.NewLevelWasLoaded();
		GUICameraScrollGlobal.NewLevelWasLoaded();
		GUICameraScrollScript.NewLevelWasLoaded();
	}
	
	#region LevelData
	
	private static LevelData[] levelData = new LevelData[(int)Levels.NumberOfLevels + 1];
	
	/// <summary>
	/// Levels.Unknown is ignored; otherwise the level is marked complete and the higher score kept:
	/// a best of 300 stays 300 after a run of 250 and becomes 420 after a run of 420.
	/// </summary>
	public static void LevelCompleted(Levels level, int score)
	{
		if (level != Levels.Unknown)
		{
			levelData[(int)level].complete = 1;
			if (score > levelData[(int)level].bestScore)
			{
				levelData[(int)level].bestScore = score;
			}
		}
	}
	
	public static bool LevelHasBeenCompleted(Levels level)
	{
		return levelData[(int)level].complete != 0;
	}
	
	public static int LevelBestScore(Levels level)
	{
		return levelData[(int)level].bestScore;
	}
	
	// Locked until previous level is complete (and these are unlocked)
	public static bool LevelEnabled(Levels level)
	{
		if (level == Levels.Unknown)
		{
			return true;
		}
		else if (level == Levels.Tutorial1)
		{
			return true;
		}
		else if (level > Levels.Unknown)
		{
			return LevelHasBeenCompleted(level - 1);
		}
		return false;
	}
	
	/// <summary>
	/// Snow sums the best scores of indices 5 to 14, AlienInvaders to BigBadBossFight, leaving out
	/// the tutorials; every other planet totals 0.
	/// </summary>
	public static int PlanetTotalScore(Planets planet)
	{
		int score = 0;
		
		switch (planet)
		{
		case Planets.Snow:
			for (int index = (int)Levels.AlienInvaders; index <= (int)Levels.BigBadBossFight; ++index)
			{
				score += levelData[index].bestScore;
			}
			break;
		case Planets.Ruins:
			break;
		case Planets.Lava:
			break;
		}
		
		return score;
	}
	
	public static bool PlanetEnabled(Planets planet)
	{
		if (planet == Planets.Unknown)
		{
			return true;
		}
		else if (planet == Planets.Snow)
		{
			return true;
		}
		
		return false;
	}
	
	private static void GameLoad()
	{
		int loadVersion = PlayerPrefs.GetInt("version", 0);
		if (loadVersion != currentVersion)
		{
			// When you release a game with a new version, you should convert old
			// to new here.
		}
		
		// Keys are built from the index, e.g. index 5 reads "level5complete" and "level5score";
		// missing keys give 0, so with no saved data nothing is complete.
		for (int index = 0; index < (int)Levels.NumberOfLevels; ++index)
		{
			levelData[index] = new LevelData();
			levelData[index].complete = PlayerPrefs.GetInt("level" + index + "complete", 0);
			levelData[index].bestScore = PlayerPrefs.GetInt("level" + index + "score", 0);
		}
	}
	
	private static void GameSave()
	{
		PlayerPrefs.SetInt("version", currentVersion);
		
		for (int index = 0; index < (int)Levels.NumberOfLevels; ++index)
		{
			PlayerPrefs.SetInt("level" + index + "complete", levelData[index].complete);
			PlayerPrefs.SetInt("level" + index + "score", levelData[index].bestScore);
		}
		
		// Writes the values to storage now rather than waiting for the application to quit.
		PlayerPrefs.Save();
	}
	
	#endregion
}
