/*
 * Draws a radar: each frame it takes its bounds from its own GUITexture or GUIText rectangle and
 * places one dot for each turret and RadarVisibleObject that lies within worldRangeX by
 * worldRangeY of the player. Dots are instantiated from radarDot on first need, stored on the
 * tracked object through its RadarDot property and coloured from its radarColor. A dot is
 * destroyed as soon as its object leaves range, stops showing on radar, or a talk, menu, credits
 * or objectives screen is up. The static helpers let a tracked object drop its dot when it is
 * destroyed.
 */
using UnityEngine;

public class RadarBack : MonoBehaviour 
{
	public GameObject radarDot;
	public float worldRangeX = 10;
	public float worldRangeY = 10;
	public float pixelBorderX = 2;
	public float pixelBorderY = 2;

	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		//Get rect
		Rect rect;
		//GUI
		if (guiTexture != null)
		{
			rect = guiTexture.GetScreenRect();
			// The radar hides under the same overlays that remove the dots below.
			guiTexture.enabled = !GUICustomTalkScript.TalkIsActiveHideScoreEtc && !MenuScript.MenuVisible && !CreditsScript.CreditsVisible && !ObjectivesScript.ObjectivesVisible;
		}
		else if (guiText != null)
		{
			rect = guiText.GetScreenRect();
			guiText.enabled = !GUICustomTalkScript.TalkIsActiveHideScoreEtc && !MenuScript.MenuVisible && !CreditsScript.CreditsVisible && !ObjectivesScript.ObjectivesVisible;
		}
		else
		{
			// Without a GUI element there is no rectangle to map into, so no dot is created, moved
			// or removed this frame.
			return;
		}
		
		//Set coordinates
		Vector3 bottomLeft = Camera.main.ScreenToViewportPoint(new Vector3(rect.xMin + pixelBorderX, rect.yMin + pixelBorderY, 0));
		// The pixel rectangle, inset by the border on each side, is converted to viewport
		// coordinates, the space GUI object positions use, so dots stay inside the frame.
		Vector3 topRight = Camera.main.ScreenToViewportPoint(new Vector3(rect.xMax - pixelBorderX, rect.yMax - pixelBorderY, 0));
		
		Vector3 playerPos = PlayerScript.PlayerObject.transform.position;
		//Loop through all turrets
		foreach (AITurretScript turretScript in AITurretScript.EnemyList)
		{
			if (turretScript.DoShowOnRadar)
			{
				//Check if within view
				Vector3 objectPos = turretScript.transform.position;
				Vector3 relPos = objectPos - playerPos;
				
				// Scales the offset so the edge of the world range lands on ±1. For example,
				// worldRangeX 10 and an offset of 5 give 0.5, which becomes 0.75 below and sits
				// three quarters of the way across the inset frame.
				float x = relPos.x / worldRangeX;
				// y is negated so world-up maps to the top; the mapping below flips it back from
				// topRight, which balances the negation.
				float y = -relPos.y / worldRangeY;
			
				if (x >= -1 && x <= 1 && y >= -1 && y <= 1 && !GUICustomTalkScript.TalkIsActiveHideScoreEtc && !MenuScript.MenuVisible && !CreditsScript.CreditsVisible && !ObjectivesScript.ObjectivesVisible)
				{
					//Convert from [-1, 1] to [0, 1]
					x = (x + 1f) * 0.5f;
					y = (y + 1f) * 0.5f;
					
					x = bottomLeft.x + (topRight.x - bottomLeft.x) * x;
					y = topRight.y + (bottomLeft.y - topRight.y) * y;
					
					//Create if doesn't exist
					if (turretScript.RadarDot == null && radarDot != null)
					{
						// Created once and then reused on later frames for as long as the turret
						// stays in range.
						turretScript.RadarDot = Instantiate(radarDot) as GameObject;
					}
					
					//Update
					if (turretScript.RadarDot != null)
					{
						if (turretScript.RadarDot.guiTexture != null)
						{
							turretScript.RadarDot.guiTexture.color = turretScript.radarColor;
						}
						
						turretScript.RadarDot.transform.position = new Vector3(x, y, turretScript.RadarDot.transform.position.z);
					}
				}
				else
				{
					//Destroy radarDot
					if (turretScript.RadarDot != null)
					{
						Destroy(turretScript.RadarDot);
						turretScript.RadarDot = null;
					}
				}
			}
			else
			{
				//Destroy radarDot
				if (turretScript.RadarDot != null)
				{
					Destroy(turretScript.RadarDot);
					turretScript.RadarDot = null;
				}
			}
		}
		
		//Loop through all radarVisibleObjects
		foreach (RadarVisibleObject obj in RadarVisibleObject.ObjectList)
		{
			// As with turrets, an object with showOnRadar off loses its dot.
			if (obj.showOnRadar)
			{
				//Check if within view
				Vector3 objectPos = obj.transform.position;
				Vector3 relPos = objectPos - playerPos;
				
				float x = relPos.x / worldRangeX;
				float y = -relPos.y / worldRangeY;
			
				if (x >= -1 && x <= 1 && y >= -1 && y <= 1 && !GUICustomTalkScript.TalkIsActiveHideScoreEtc && !MenuScript.MenuVisible && !CreditsScript.CreditsVisible && !ObjectivesScript.ObjectivesVisible)
				{
					//Convert from [-1, 1] to [0, 1]
					x = (x + 1f) * 0.5f;
					y = (y + 1f) * 0.5f;
					
					x = bottomLeft.x + (topRight.x - bottomLeft.x) * x;
					y = topRight.y + (bottomLeft.y - topRight.y) * y;
					
					//Create if doesn't exist
					if (obj.RadarDot == null && radarDot != null)
					{
						obj.RadarDot = Instantiate(radarDot) as GameObject;
					}
					
					//Update
					if (obj.RadarDot != null)
					{
						if (obj.RadarDot.guiTexture != null)
						{
							obj.RadarDot.guiTexture.color = obj.radarColor;
						}
						
						obj.RadarDot.transform.position = new Vector3(x, y, obj.RadarDot.transform.position.z);
					}
				}
				else
				{
					//Destroy radarDot
					if (obj.RadarDot != null)
					{
						Destroy(obj.RadarDot);
						obj.RadarDot = null;
					}
				}
			}
			else
			{
				// Same removal as in the turret branch, shared with the destroy notification.
				RadarVisibleObjectDestroyed(obj);
			}
		}
	}
	
	/// <summary>
	/// Lets a dying object remove its dot. The dot is a separate, unparented object and would
	/// otherwise stay on screen.
	/// </summary>
	public static void AITurretDestroyed(AITurretScript turretScript)
	{
		if (turretScript.RadarDot != null)
		{	
			Destroy(turretScript.RadarDot);
			turretScript.RadarDot = null;
		}
	}
	
	public static void RadarVisibleObjectDestroyed(RadarVisibleObject obj)
	{
		if (obj.RadarDot != null)
		{	
			Destroy(obj.RadarDot);
			obj.RadarDot = null;
		}
	}
}
