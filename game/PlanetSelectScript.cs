using UnityEngine;

/// <summary>
/// World-select button: a released touch over an enabled planet ends the current level.
/// </summary>
public class PlanetSelectScript : MonoBehaviour
{
	public MainScript.Planets planet;

	public Color disableColor = Color.grey;

	// Use this for initialization
	void Start ()
	{
		// Start with a touch released display
		MainScript.TouchWaitForRelease();
	}
	
	// Update is called once per frame
	void Update()
	{
		bool pressed = false;

		Rect screenRect = new Rect();
		if (guiText != null) {
			screenRect = guiText.GetScreenRect();
		} else if (guiTexture != null) {
			screenRect = guiTexture.GetScreenRect();
		}

		if (!MainScript.PlanetEnabled(planet)) {
			// Assumes a GUITexture when the planet is disabled. Only RGB is replaced, so the
			// original alpha is kept.
			Color color = guiTexture.color;
			color.r = disableColor.r;
			color.g = disableColor.g;
			color.b = disableColor.b;
			guiTexture.color = color;
		} else if (!GUICameraScrollGlobal.StillScrolling) {
			if (MainScript.TouchCount() > 0) {
				for (int i = 0; i < MainScript.TouchCount(); i++) {
					Vector2 position;
					int fingerId;
					bool startTouch;
					bool endTouch;
					MainScript.TouchGet(i, out position, out fingerId, out startTouch, out endTouch);
					// Only a release inside the rect counts, not a press.
					if (endTouch && screenRect.Contains(position)) {
						pressed = true;
						break;
					}
				}
			} else {
				// Using key selector so don't need to check for a selection.....
			}

			// Start the game pressed
			if (pressed) {
				MainScript.EndLevel = true;
			}
		}
	}
}
