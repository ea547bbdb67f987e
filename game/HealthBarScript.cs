/*
 * Health bar that follows a world object on screen; it does nothing until SetHealthScript is
 * called. In each LateUpdate, which runs after every Update, it sizes the bar by the health
 * fraction. It then moves its topmost ancestor to that object's position on screen.
 */
using UnityEngine;

public class HealthBarScript : MonoBehaviour
{
	private HealthScript healthScript;
	private float startingWidth;
	private GUIAutoResolution autoResolutionScript;

	public void SetHealthScript(HealthScript healthScript)
	{
		this.healthScript = healthScript;
	}
	void Start()
	{
		if (guiTexture != null)
		{
			startingWidth = guiTexture.pixelInset.width;
		}
		else
		{
			Debug.LogError("HealthBarScript " + name + " attached to a node which does not have a GUITexture");
		}
		autoResolutionScript = gameObject.GetComponent(typeof(GUIAutoResolution)) as GUIAutoResolution;
	}

	void Update ()
	{
	}
	
	void LateUpdate()
	{
		if (healthScript == null)
		{
			return;
		}
		if (guiTexture != null)
		{
			float fraction = healthScript.HealthFraction;
			Rect rect = guiTexture.pixelInset;
			rect.width = startingWidth * fraction * (autoResolutionScript != null ? autoResolutionScript.CurrentScale : 1);
			guiTexture.pixelInset = rect;
		}
		
		Vector3 ourPos = healthScript.transform.position;
		Vector3 screenPos = Camera.mainCamera.WorldToScreenPoint(ourPos);
		
		Transform lastParent = transform;
		while (lastParent.parent != null)
		{
			lastParent = lastParent.parent;
		}
		// Dividing by the screen size turns pixels into 0-to-1 viewport units; for example, x of
		// 960 on a 1920-pixel-wide screen gives 0.5.
		lastParent.position = new Vector3(screenPos.x / Screen.width, screenPos.y / Screen.height, 0);
	}
}
