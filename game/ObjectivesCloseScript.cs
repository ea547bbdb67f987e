/*
 * Acts as a close button for the objectives screen: each frame it restores its original tint, and
 * while objectives are shown it tests touches against its text or texture screen rectangle,
 * tinting on hover and, when a touch ends inside, hiding objectives and showing the menu.
 */
using UnityEngine;

public class ObjectivesCloseScript : MonoBehaviour
{
	public Color selectColor = Color.grey;
	private Color startColor = Color.white;

	// Use this for initialization
	void Start ()
	{
		if (guiTexture != null) {
			startColor = guiTexture.color;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (guiTexture != null) {
			// Reset first so the select tint lasts only while a touch stays inside.
			guiTexture.color = startColor;
		}

		// Update button
		if (ObjectivesScript.ObjectivesVisible) {
			Rect screenRect = new Rect();

			if (guiText != null) {
				screenRect = guiText.GetScreenRect();
			} else if (guiTexture != null) {
				screenRect = guiTexture.GetScreenRect();
			}

			if (MainScript.TouchCount() > 0) {
				for (int i = 0; i < MainScript.TouchCount(); i++) {
					Vector2 position;
					int fingerId;
					bool startTouch;
					bool endTouch;
					MainScript.TouchGet(i, out position, out fingerId, out startTouch, out endTouch);
					if (screenRect.Contains(position)) {
						if (guiTexture != null) {
							guiTexture.color = selectColor;
						}

						if (endTouch) {
							ObjectivesScript.ObjectivesVisible = false;
							MenuScript.MenuVisible = true;
						}

						// Only the first touch found inside the rectangle is acted on.
						break;
					}
				}
			} else {
				// Using keyboard so don't need to check for a selection.....
			}
		}
	}
}
