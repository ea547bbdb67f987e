using UnityEngine;

/// <summary>
/// A level button that loads on release of a touch inside its screen rectangle.
/// </summary>
public class LevelSelectScript : MonoBehaviour {
	
	public MainScript.Levels level;									// the level this items represents
	public string briefingToLoad = "";								// the briefing to load when this level is selected
	public string objectivesToLoad = "";							// the objectives to load when this level is selected
	public string levelToLoad = "gravityTest";						// the level to load when this level is selected
	public bool disableIfPreviousLevelNotComplete = true;			// disable if the previous level has not been completed
	public Color disableColor = Color.grey;							// color to show when disabled
	
// MonoBehavior methods
	
	// Use this for initialization
	void Start () {
		// the notification that the player should stop holding the button down
		MainScript.TouchWaitForRelease();
		// verify that the level we have referenced exists in the build settings, shout if there is a problem
		MainScript.VerifyLevelOKToSetAsBriefingOrLevel(briefingToLoad, "as the briefing to load in a LevelSelectScript!!");
		MainScript.VerifyLevelOKToSetAsBriefingOrLevel(objectivesToLoad, "as the objectives to load in a LevelSelectScript!!");
		// Checked at start so bad names are reported early, and checked again before any load.
		MainScript.VerifyLevelOKToSetAsBriefingOrLevel(levelToLoad, "as the level to load in a LevelSelectScript!!");
	}
	
	// Update is called once per frame
	void Update () {
		bool pressed = false;
		// With neither GUI component present, the rect stays empty and no touch can hit it.
		Rect rect = new Rect();
		if (guiText != null) {
			rect = guiText.GetScreenRect();
		} else if (guiTexture != null) {
			rect = guiTexture.GetScreenRect();
		}
		// A locked button only turns grey and takes no input; a GUIText button keeps its colour.
		if (disableIfPreviousLevelNotComplete && MainScript.LevelEnabled(level) == false) {
			// if the previous level has not been completed, turn the button off
			if (guiTexture != null) {
				guiTexture.color = disableColor;
			}
		} else if (GUICameraScrollGlobal.StillScrolling == false) {
			// wait until the movement has stopped before accepting the button
			if (MainScript.TouchCount() > 0) {
				// test all of the touches
				for (int i = 0; i < MainScript.TouchCount(); ++i) {
					Vector2 position;
					int fingerId;
					bool isNew, released;
					MainScript.TouchGet(i, out position, out fingerId, out isNew, out released);
					// Only a release inside the rect counts, so dragging across the button does
					// not trigger it.
					if (released && rect.Contains(position)) {
						pressed = true;
						break;
					}
				}
			}
			// process the touch interaction with this button
			if (pressed) {
				bool success = MainScript.VerifyLevelOKToSetAsBriefingOrLevel(briefingToLoad, "as the briefing to load in a LevelSelectScript!!");
				success = success && MainScript.VerifyLevelOKToSetAsBriefingOrLevel(objectivesToLoad, "as the objectives to load in a LevelSelectScript!!");
				// Short-circuit: the first failing check stops the rest from running.
				success = success && MainScript.VerifyLevelOKToSetAsBriefingOrLevel(levelToLoad, "as the level to load in a LevelSelectScript!!");
				// if everything is OK, we can load the level
				if (success) {
					// set the new briefing to load
					MainScript.LevelBriefingToLoad = briefingToLoad;
					// set the new objectives to load
					MainScript.LevelObjectivesToLoad = objectivesToLoad;
					// set the new level to load after the load has completed
					MainScript.LevelToLoad = levelToLoad;
					// end the current level
					MainScript.EndLevel = true;
				}
			}
		}
	}
}
