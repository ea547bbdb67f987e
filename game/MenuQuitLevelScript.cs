/*
 * A menu button that tints while touched and, when a touch over it ends, raises
 * MainScript.EndLevel and hides the menu.
 */
using UnityEngine;

public class MenuQuitLevelScript : MonoBehaviour {
	
	public Color selectColor = Color.grey;
	
	private Color startColor = Color.white;
	
	void Start()
	{
		if (guiTexture != null)
		{
			startColor = guiTexture.color;
		}
	}
	
	void Update()
	{
		if (guiTexture != null)
		{
			guiTexture.color = startColor;
		}
		
		if (MenuScript.MenuVisible)
		{
			Rect screenRect = new Rect();
			if (guiText != null)
			{
				screenRect = guiText.GetScreenRect();
			}
			else if (guiTexture != null)
			{
				screenRect = guiTexture.GetScreenRect();
			}
			
			if (MainScript.TouchCount() > 0)
			{
			    for (int index = 0; index < MainScript.TouchCount(); ++index)
			    {
					Vector2 position;
					int id;
					bool isNew;
					bool isEnd;
					MainScript.TouchGet(index, out position, out id, out isNew, out isEnd);
					
					if (screenRect.Contains(position))
					{
						if (guiTexture != null)
						{
							guiTexture.color = selectColor;
						}
						
						if (isEnd)
						{
							// MainScript consumes this on its next Update; in Level mode that
							// saves progress and starts the warp-out, with LevelComplete left as
							// it was set during the level.
							MainScript.EndLevel = true;
							MenuScript.MenuVisible = false;
						}
						break;
					}
				}
			}
		}
	}
}
