/*
 * Runs the end of a level as a state machine driven from Update. While in the level state it
 * watches for success (elapsed time, a new touch, a trigger) and failure (fail time, a fail
 * trigger, player death). It then plays optional ending animations and either records success and
 * queues the next briefing, objectives and level in MainScript, shows the failed screen, or shows
 * the game-over screen. The state blocks run in order within one frame, so several steps can pass
 * in a single Update.
 */
using UnityEngine;

public class EndScript : MonoBehaviour {

public MainScript.Levels level;

bool levelFailed = false;

public float endTimeSeconds = 2f;
private float currentTime = 0f;

public GameObject endOnTrigger;
public bool endOnNewInput = true;

private state currentState = state.level;

private bool endedAnimationPlaying = false;
public GameObject briefingAnimationPlayWhenEnded = null;

private bool endedAnimationPlaying2 = false;
public GameObject briefingAnimationPlayWhenEnded2 = null;

public bool closeAllTalkScriptsWhenEnded = false;

public string nextBriefingToLoad = string.Empty;
public string nextObjectivesToLoad = string.Empty;
public string nextLevelToLoad = string.Empty;

public bool thisIsTheFinalLevel = false;

public GameObject failedOnTrigger;
public float failTimeSeconds = 0f;
private float currentFailTime = 0f;

private bool gameOver = false;

private enum state
	{
	level,
	checkPlayAnimation,
	playAnimation,
	checkSuccessOrFailure,
	endLevelSuccess,
	displayGameOver,
	waitCloseGameOver,
	endLevelFail,
	waitFailedScreen,
	}

void Start () {
currentTime = 0f;
currentFailTime = 0f;
if(endOnNewInput)
	{
	MainScript.TouchWaitForRelease();
	}

// Results are ignored here; the same checks run again before each name is assigned on success.
MainScript.VerifyLevelOKToSetAsBriefingOrLevel(nextBriefingToLoad, "as the next briefing to load in the EndScript!!");
MainScript.VerifyLevelOKToSetAsBriefingOrLevel(nextObjectivesToLoad, "as the next objectives to load in the EndScript!!");
MainScript.VerifyLevelOKToSetAsBriefingOrLevel(nextLevelToLoad, "as the next level to load in the EndScript!!");
}

void Update ()
{
// The timer keeps running in every state but is only compared while in the level state.
currentTime += Time.deltaTime;
	
if(currentState == state.level)
if(endTimeSeconds > 0)
	{
	// Strictly greater: with endTimeSeconds 2 and frames of 0.5 s, the time reaches 2.0 on the
	// fourth frame and only passes it on the fifth. Zero or less turns this ending off.
	if(currentTime > endTimeSeconds)
		{
		currentState = state.checkPlayAnimation;
		}
	}
	
if(currentState == state.level)
if(endOnNewInput)
	{
	if(MainScript.TouchCount() > 0)
		{
		// Any touch flagged as new ends the level; the first one found is enough.
		for(int touchNum = 0 ; touchNum < MainScript.TouchCount() ; touchNum ++)
			{
			Vector2 touchPosition;
			int touchID;
			bool touchIsNew;
			bool touchHasEnded;
	
			MainScript.TouchGet(touchNum, out touchPosition, out touchID, out touchIsNew, out touchHasEnded);
			
			if(touchIsNew)
				{
				currentState = state.checkPlayAnimation;
				break;
				}
			}
		}
	}
else
	{
	}
	
if(currentState == state.level)
if(endOnTrigger != null)
	{
	TriggerScript theTrigger = endOnTrigger.GetComponent(typeof(TriggerScript)) as TriggerScript;
	if(theTrigger != null)
		{
		if(theTrigger.triggerActivated)
			{
			currentState = state.checkPlayAnimation;
			}
		}
	}

/// FAILED ///

if(currentState == state.level)
if(MainScript.EndLevel == false)
if(failTimeSeconds > 0)
	{
	// Failure checks come after the success checks and need the state still at level, so a success
	// in the same frame wins. This timer only runs in that state.
	currentFailTime += Time.deltaTime;
	if(currentFailTime > failTimeSeconds)
		{
		levelFailed = true;
		currentState = state.checkPlayAnimation;
		}
	}

if(currentState == state.level)
if(MainScript.EndLevel == false)
if(failedOnTrigger != null)
	{
	TriggerScript theTrigger = failedOnTrigger.GetComponent(typeof(TriggerScript)) as TriggerScript;
	if(theTrigger != null)
		{
		if(theTrigger.triggerActivated)
			{
			levelFailed = true;
			currentState = state.checkPlayAnimation;
			}
		}
	}
	
if(currentState == state.level)
if(MainScript.EndLevel == false)
if(MainScript.CurrentMode == MainScript.Mode.Level)
if(PlayerScript.IsDead == true)
	{
	// Death sets gameOver rather than levelFailed, so it leads to the game-over screen and skips
	// the ending animations.
	gameOver = true;
	currentState = state.checkPlayAnimation;
	}

if(currentState == state.checkPlayAnimation)
	{
	if(closeAllTalkScriptsWhenEnded)
		{
		GUICustomTalkScript.BriefingCloseAllTalkScriptsWhenEnded = true;
		}

	if(gameOver)
		{
		currentState = state.displayGameOver;
		}
	else
		{
		currentState = state.playAnimation;
		}
	}

if(currentState == state.playAnimation)
	{
	if(briefingAnimationPlayWhenEnded != null && briefingAnimationPlayWhenEnded.animation != null
	|| briefingAnimationPlayWhenEnded2 != null && briefingAnimationPlayWhenEnded2.animation != null)
		{
		// Each configured animation is started once, guarded by its playing flag.
		if(briefingAnimationPlayWhenEnded != null && briefingAnimationPlayWhenEnded.animation != null)
	if(endedAnimationPlaying == false)
	if(briefingAnimationPlayWhenEnded.animation != null)
		{
		briefingAnimationPlayWhenEnded.animation.playAutomatically = true;
		briefingAnimationPlayWhenEnded.animation.Play();
		endedAnimationPlaying = true;
		}

		if(briefingAnimationPlayWhenEnded2 != null && briefingAnimationPlayWhenEnded2.animation != null)
	if(endedAnimationPlaying2 == false)
	if(briefingAnimationPlayWhenEnded2.animation != null)
		{
		briefingAnimationPlayWhenEnded2.animation.playAutomatically = true;
		briefingAnimationPlayWhenEnded2.animation.Play();
		endedAnimationPlaying2 = true;
		}

		// Waits until every started animation has stopped; one never started counts as finished,
		// and the short-circuit keeps its animation from being read.
		if((endedAnimationPlaying == false || briefingAnimationPlayWhenEnded.animation.isPlaying == false)
		&& (endedAnimationPlaying2 == false || briefingAnimationPlayWhenEnded2.animation.isPlaying == false))
			{
			currentState = state.checkSuccessOrFailure;
			}
		}
	else
		{
		currentState = state.checkSuccessOrFailure;
		}
	}

if(currentState == state.checkSuccessOrFailure)
	{
	if(levelFailed)
		{
		currentState = state.endLevelFail;
		}
	else
		{
		currentState = state.endLevelSuccess;
		}
	}

/// endLevelFail ///
	
// The failed screen's Quit and Restart buttons end the level from here on.
if(currentState == state.endLevelFail)
	{
	// No later block handles waitFailedScreen, so this script stays idle from here.
	FailedScript.FailedVisible = true;
	currentState = state.waitFailedScreen;
	}



/// endLevelSuccess ///
	
if(currentState == state.endLevelSuccess)
	{
	// Empty or unverified names leave MainScript's current targets unchanged.
	MainScript.LevelCompleted(level, ScoreScript.Score);
	if((nextBriefingToLoad != null) && (nextBriefingToLoad != string.Empty) && (MainScript.VerifyLevelOKToSetAsBriefingOrLevel(nextBriefingToLoad, "as the next briefing to load in the EndScript!!")))
		{
		MainScript.LevelBriefingToLoad = nextBriefingToLoad;
		}
	if((nextObjectivesToLoad != null) && (nextObjectivesToLoad != string.Empty) && (MainScript.VerifyLevelOKToSetAsBriefingOrLevel(nextObjectivesToLoad, "as the next objectives to load in the EndScript!!")))
		{
		MainScript.LevelObjectivesToLoad = nextObjectivesToLoad;
		}
	if((nextLevelToLoad != null) && (nextLevelToLoad != string.Empty) && (MainScript.VerifyLevelOKToSetAsBriefingOrLevel(nextLevelToLoad, "as the next level to load in the EndScript!!")))
		{
		MainScript.LevelToLoad = nextLevelToLoad;
		}
	MainScript.LevelComplete = true;
	MainScript.GameComplete = thisIsTheFinalLevel;
	MainScript.EndLevel = true;
	}

/// gameOver ///

if(currentState == state.displayGameOver)
	{
	LevelGameOverScript.Visible = true;
	currentState = state.waitCloseGameOver;
	}

// Waits for something else to hide the game-over screen before ending the level.
if(currentState == state.waitCloseGameOver)
if(LevelGameOverScript.Visible == false)
	{
	MainScript.EndLevel = true;
	}

}
}
