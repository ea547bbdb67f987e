/*
 * A menu button that tints while touched and, when a touch over it ends, swaps the menu for the
 * credits.
 */
using UnityEngine;

public class MenuCreditsScript : MonoBehaviour {
	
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
			// The hit area comes from guiText when present, otherwise from guiTexture.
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
						
						// If no CreditsScript instance exists, the tap only tints the button and
						// the menu stays open.
						if (isEnd && CreditsScript.TheCreditsScript != null)
						{
							MenuScript.MenuVisible = false;
							CreditsScript.CreditsVisible = true;
						}
						break;
					}
				}
			}
		}
	}
}
