/*
 * While its GUITexture is enabled, opens urlToOpen on the first touch that lands inside the
 * texture's screen rectangle, then asks MainScript to wait for release and to skip a frame.
 */
using UnityEngine;

public class GUIURL : MonoBehaviour
{
	public string				urlToOpen;
	
	void Start ()
	{
	}
	
	void Update ()
	{
		if (guiTexture != null && guiTexture.enabled && !string.IsNullOrEmpty(urlToOpen))
		{
			Rect screenRect = guiTexture.GetScreenRect();
			for (int cntTouch = 0; cntTouch < MainScript.TouchCount(); cntTouch ++)
			{
				Vector2 pos;
				int id;
				bool isNew;
				bool wasReleased;
				MainScript.TouchGet(cntTouch, out pos, out id, out isNew, out wasReleased);
				if (screenRect.Contains(pos))
				{
					Application.OpenURL(urlToOpen);
					MainScript.TouchWaitForRelease();
					MainScript.TouchWaitOneFrame = true;
					break;
				}
			}
		}
	}
}
