/*
 * A menu button that tints its texture with selectColor while a touch lies over it and hides the
 * menu when that touch ends, acting only while MenuScript shows the menu.
 */
using UnityEngine;

public class MenuCloseScript : MonoBehaviour {
	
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
			// Reset every frame, so the tint lasts only while a touch stays over the button.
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
							MenuScript.MenuVisible = false;
						}
						// Only the first touch found over the button is acted on.
						break;
					}
				}
			}
		}
	}
}
