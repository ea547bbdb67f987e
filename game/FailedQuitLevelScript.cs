/*
 * Acts as the quit button of the failed screen: while that screen shows, any touch inside this
 * object's GUIText or else GUITexture screen rectangle ends the level and hides the screen.
 */
using UnityEngine;

public class FailedQuitLevelScript : MonoBehaviour {

void Start () {
}

void Update () {

if(FailedScript.FailedVisible)
	{
	// With neither component the rectangle stays zero-sized, so no touch can land inside it.
	Rect touchRect = new Rect();
	if(guiText != null)
		{
		touchRect = guiText.GetScreenRect();
		}
	else if(guiTexture != null)
		{
		touchRect = guiTexture.GetScreenRect();
		}
	if(MainScript.TouchCount() > 0)
		{
		for(int touchNum = 0 ; touchNum < MainScript.TouchCount() ; touchNum ++)
			{
			Vector2 touchPosition;
			int touchID;
			bool touchIsNew;
			bool touchHasEnded;
	
			MainScript.TouchGet(touchNum, out touchPosition, out touchID, out touchIsNew, out touchHasEnded);
				
			if(touchRect.Contains(touchPosition))
				{
				MainScript.EndLevel = true;
				FailedScript.FailedVisible = false;
				break;
				}
			}
		}
	else
		{
		}
	}
}

}
