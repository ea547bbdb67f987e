using UnityEngine;

// This class controls the behaviour of the level game over screen

public class LevelGameOverScript : MonoBehaviour {
	
	public float waitBeforePressTimeSeconds = 3;		// amount of time before the user can press anything
	public float autoCloseAfterTimeSeconds = 10;		// amount of time until the screen closes by itself
	private static LevelGameOverScript theLevelGameOverScript = null;	// the level game over script attached to this object
	private static bool visible = false;				// is the level game over screen visible
	private static float timeOpenStartSeconds = 0;		// the system time the screen was opened
		
	// we always need to know this, so store it here
	public static bool Visible {
		get {
			return visible;
		}
		set {
			if (value != visible) {
				visible = value;
				// Before Start runs, only the flag changes. Update pauses the player while the
				// screen shows, as the level complete screen does.
				if (theLevelGameOverScript != null) {
					// set the visibility of all child objects
					SetVisibilityRecursively(theLevelGameOverScript.gameObject, visible);
					// wait for release of the touches
					MainScript.TouchWaitForRelease();
					// if becoming visible
					if (visible) {
						// remember the time the game over screen was opened				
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
	/// Kept across scene loads, so one instance serves every level.
	/// </summary>
	void Awake() {
		// don't destroy this script when we load a new level
		DontDestroyOnLoad(gameObject);
	}
	
// MONOBEHAVIOUR METHODS	

	// Use this for initialization
	void Start () {
		// if the script is already set, shout at the parent
		if (theLevelGameOverScript != null) {
			// A second copy still takes over the static reference.
			Debug.LogError("MEGA ERROR!!! LevelGameOverScript has been created twice!!!");
		}
		// store this script
		theLevelGameOverScript = this;
		// turn off visibility
		SetVisibilityRecursively(gameObject, visible);
		// a screen made visible before Start is timed from here
		timeOpenStartSeconds = Time.realtimeSinceStartup;
	}
	
	// Update is called once per frame
	void Update () {
		// if the escape key is pressed during the game, toggle the game over screen
		if (MainScript.CurrentMode == MainScript.Mode.Level && Input.GetKeyDown(KeyCode.Escape)) {
			Visible = !Visible;
		}
		if (Visible) {
			// get the time relative to the screen opening
			float currentTime = Time.realtimeSinceStartup - timeOpenStartSeconds;
			// if the display has hung around too long, close down
			if (currentTime >= autoCloseAfterTimeSeconds) {
				Visible = false;
			} else if (currentTime >= waitBeforePressTimeSeconds) {
				// if the screen has been touched
				if (MainScript.TouchCount() > 0) {
					// After the wait period, any touch closes the screen.
					Visible = false;
				}
			}
		}
		// level game over will not allow the player to move while it is visible
		PlayerScript.PausedLevelGameOver = Visible;
	}
}
