using UnityEngine;

// This class controls the behaviour of the level complete screen

public class LevelCompleteScript : MonoBehaviour {
	
	public float waitBeforePressTimeSeconds = 3;		// amount of time before the user can press anything
	public float autoCloseAfterTimeSeconds = 10;		// amount of time until the screen closes by itself
	private static LevelCompleteScript theLevelCompleteScript = null;	// the level complete script attached to this object
	private static bool visible = false;				// is the level complete screen visible
	/// <summary>
	/// Uses real time, so the countdown still runs while the game is paused.
	/// </summary>
	private static float timeOpenStartSeconds = 0;		// the system time the screen was opened
	
	// we always need to know this, so store it here
	public static bool Visible {
		get {
			return visible;
		}
		set {
			// The setter only acts on a real change, so setting the same value again does not
			// restart the timer or repeat the touch wait.
			if (value != visible) {
				visible = value;
				// Before Start has stored the instance, only the flag changes; Start then applies
				// that flag to the visuals.
				if (theLevelCompleteScript != null) {
					// set the visibility of all child objects
					SetVisibilityRecursively(theLevelCompleteScript.gameObject, visible);
					// wait for release of the touches
					MainScript.TouchWaitForRelease();
					// if becoming visible
					if (visible) {
						// pause the game
						PlayerScript.PausedLevelComplete = visible;
						// remember the time the level complete screen was opened				
						timeOpenStartSeconds = Time.realtimeSinceStartup;
					}
				}
			}
		}
	}
	
	// SetVisibilityRecursively sets the visibility of a GameObject and any child game objects
	private static void SetVisibilityRecursively(GameObject obj, bool visible) {
		if (obj.renderer != null) {
			obj.renderer.enabled = visible;
		}
		if (obj.guiText != null) {
			obj.guiText.enabled = visible;
		}
		if (obj.guiTexture != null) {
			obj.guiTexture.enabled = visible;
		}
		for (int i = 0; i < obj.transform.childCount; ++i) {
			SetVisibilityRecursively(obj.transform.GetChild(i).gameObject, visible);
		}
	}

	/// <summary>
	/// Kept across scene loads, so the static instance and visibility carry over into later levels.
	/// </summary>
	void Awake() {
		// don't destroy this script when we load a new level
		DontDestroyOnLoad(gameObject);
	}
	
// MONOBEHAVIOUR METHODS	

	// Use this for initialization
	void Start () {
		// if the script is already set, shout at the parent
		if (theLevelCompleteScript != null) {
			// A second copy still takes over the static reference, and the first stops being
			// driven by the setter.
			Debug.LogError("MEGA ERROR!!! LevelCompleteScript has been created twice!!!");
		}
		// store this script
		theLevelCompleteScript = this;
		// turn off visibility
		SetVisibilityRecursively(gameObject, visible);
		// a screen made visible before Start is timed from here
		timeOpenStartSeconds = Time.realtimeSinceStartup;
	}
	
	// Update is called once per frame
	void Update () {
		// if the escape key is pressed during the game, toggle the level complete screen
		if (MainScript.CurrentMode == MainScript.Mode.Level && Input.GetKeyDown(KeyCode.Escape)) {
			// Escape toggles the screen directly, which skips the press delay.
			Visible = !Visible;
		}
		// if the thing is visible
		if (Visible) {
			// get the time relative to the screen opening
			float currentTime = Time.realtimeSinceStartup - timeOpenStartSeconds;
			// if the display has hung around too long, close down
			if (currentTime >= autoCloseAfterTimeSeconds) {
				Visible = false;
			} else if (currentTime >= waitBeforePressTimeSeconds) {
				// if the screen has been touched
				if (MainScript.TouchCount() > 0) {
					// Touches are ignored for the first wait period, so a held touch from gameplay
					// cannot close the screen at once.
					Visible = false;
				}
			}
		}
		// level complete will not allow button 1 to work while it is visible
		PlayerScript.PausedLevelComplete = Visible;
	}
}
