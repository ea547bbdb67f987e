using UnityEngine;

/// <summary>
/// Single objectives overlay kept across level loads; the static flag holds visibility even while
/// no instance exists.
/// </summary>
public class ObjectivesScript : MonoBehaviour
{
	private static ObjectivesScript theObjectivesScript = null;
	private static bool objectivesVisible = false;

	public static ObjectivesScript TheObjectivesScript
	{
		get { return theObjectivesScript; }
	}

	public static bool ObjectivesVisible
	{
		get { return objectivesVisible; }

		set {
			// Only real changes do work, so repeated assignments of the same value do not re-walk
			// the hierarchy or wait for a touch release.
			if (value != objectivesVisible) {
				objectivesVisible = value;
				if (theObjectivesScript != null) {
					SetVisibilityRecursively(theObjectivesScript.gameObject, objectivesVisible);

					// Wait for a touch release as there seems to be an issue with assigning two variables
					// for ObjectivesVisible and PausedObjectives in MainScript and PlayerScript, that once the objectives
					// screen is activated, any missile being hoved over the GUI creates scaling issues for the GUI
					MainScript.TouchWaitForRelease();

					// Only showing the overlay pauses here; unpausing is left to Update copying
					// the flag every frame.
					if (objectivesVisible) {
						PlayerScript.PausedObjectives = objectivesVisible;
					}
				}
			}
		}
	}

	/// <summary>
	/// Walks every child, so anything under this object shows and hides with the overlay.
	/// </summary>
	private static void SetVisibilityRecursively(GameObject obj, bool visible)
	{
		if (obj.renderer != null) {
			obj.renderer.enabled = visible;
		}

		if (obj.guiText != null) {
			obj.guiText.enabled = visible;
		}

		if (obj.guiTexture != null) {
			obj.guiTexture.enabled = visible;
		}

		for (int i = 0; i < obj.transform.childCount; i++) {
			SetVisibilityRecursively(obj.transform.GetChild(i).gameObject, visible);
		}
	}

	void Awake()
	{
		// Don't destroy this object on a level load
		DontDestroyOnLoad(this.gameObject);
	}

	// Use this for initialization
	void Start ()
	{
		// The static instance is overwritten even after the error, so the newest instance wins.
		if (theObjectivesScript != null) {
			Debug.LogError("MEGA ERROR!!! ObjectivesScript has been created twice!!!");
		}
		theObjectivesScript = this;

		// Applies the static flag on creation, so a new instance matches whatever visibility was
		// set before it existed.
		SetVisibilityRecursively(this.gameObject, objectivesVisible);
	}

	public static void LevelEnded()
	{
		if (theObjectivesScript != null) {
			// Destroys at once rather than at frame end, so the OnDestroy below clears the static
			// reference before the next level starts.
			DestroyImmediate(theObjectivesScript.gameObject);
		}
	}

	void OnDestroy()
	{
		// A stray duplicate being destroyed must not clear the reference held by the live
		// instance.
		if (theObjectivesScript == this) {
			theObjectivesScript = null;
		}
	}

	// Update is called once per frame
	void Update ()
	{
		// Check for a 'menu' press to toggle the objectives visibility (only when not in level mode, otherwise pause could
		// cause nasty flashing when toggling objectives on and off....
		if (MainScript.CurrentMode == MainScript.Mode.Start && Input.GetKeyDown(KeyCode.Escape)) {
			// Goes through the property so the hierarchy visibility and touch wait are applied
			// too.
			ObjectivesVisible = !objectivesVisible;
		}

		// Pause state follows visibility every frame, which also unpauses once the overlay is
		// hidden.
		PlayerScript.PausedObjectives = ObjectivesVisible;
	}
}
