/*
 * Acts as the restart button of the failed screen: a touch inside this object's GUIText or else
 * GUITexture rectangle queues the current level again and ends it.
 */
using UnityEngine;

public class FailedRestartLevelScript : MonoBehaviour {

void Start () {
}

void Update () {

if(FailedScript.FailedVisible)
	{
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
				// Pointing the next briefing, objectives and level at this level's own sends the
				// ended level back to this one instead of moving on.
				MainScript.LevelBriefingToLoad = MainScript.ThisLevelBriefing;
				MainScript.LevelObjectivesToLoad = MainScript.ThisLevelObjectives;
				MainScript.LevelToLoad = MainScript.ThisLevel;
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
