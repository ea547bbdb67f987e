/*
 * A menu button that tints while touched and, when a touch over it ends, hides the menu and shows
 * the objectives, provided an ObjectivesScript instance exists.
 */
using UnityEngine;

public class MenuObjectivesScript : MonoBehaviour {
	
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
			
			// Touches outside the rect are skipped, and the loop stops at the first one inside it.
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
						
						if (isEnd && ObjectivesScript.TheObjectivesScript != null)
						{
							MenuScript.MenuVisible = false;
							ObjectivesScript.ObjectivesVisible = true;
						}
						break;
					}
				}
			}
		}
	}
}
