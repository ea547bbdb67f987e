/*
 * Shrinks a GUITexture bar with the player's health and flashes it while health is low. The bar's
 * width is its Start width times the health fraction times the resolution scale. Below
 * lowHealthFraction, a clip plays once per dip and the colour pulses toward lowHealthFlashColor,
 * then fades back once health recovers.
 */
using UnityEngine;

public class GUIHealthBar : MonoBehaviour
{
	public AudioClip lowHealthSFX;
	public float lowHealthFraction = 0.1f;
	public float lowHealthSFXVolume = 1.0f;
	/// <summary>
	/// Re-armed only when health is back at or above lowHealthFraction, so the clip plays once per
	/// low-health dip.
	/// </summary>
	private bool playLowHealthSFX = true;
	public Color lowHealthFlashColor = Color.black;
	public float lowHealthFlashTimeSeconds = 0.5f;
	/// <summary>
	/// At 0 the bar shows startingColor, and at 1 it shows lowHealthFlashColor.
	/// </summary>
	private float lowHealthFlashBlend = 0.0f;
	private bool lowHealthFlashInc = false;
	private Color startingColor = Color.white;
	private float startingWidth;
	private GUIAutoResolution autoResolutionScript;

	void Start ()
	{
		if (guiTexture != null)
		{
			startingWidth = guiTexture.pixelInset.width;
			startingColor = guiTexture.color;
		}
		else
		{
			Debug.LogError("GUIHealthBar script " + name + " attached to a node which does not have a GUITexture");
		}
		autoResolutionScript = gameObject.GetComponent(typeof(GUIAutoResolution)) as GUIAutoResolution;
	}
	
	void Update()
	{
		if (guiTexture != null && HealthScript.PlayerHealthScript != null)
		{
			float fraction = HealthScript.PlayerHealthScript.HealthFraction;
			Rect rect = guiTexture.pixelInset;
			// For example, a 200-pixel bar at half health and scale 1 becomes 100 pixels wide.
			rect.width = startingWidth * fraction * (autoResolutionScript != null ? autoResolutionScript.CurrentScale : 1);
			guiTexture.pixelInset = rect;
			if (fraction < lowHealthFraction)
			{
				if (playLowHealthSFX && lowHealthSFX != null && PlayerScript.PlayerObject != null)
				{
					AudioSource.PlayClipAtPoint(lowHealthSFX, PlayerScript.PlayerObject.transform.position, lowHealthSFXVolume);
					playLowHealthSFX = false;
				}
				// A new rise starts only once the blend is back at 0, so each pulse runs fully up
				// and back down.
				if (lowHealthFlashBlend <= 0.0f)
				{
					lowHealthFlashInc = true;
				}
			}
			else
			{
				playLowHealthSFX = true;
				lowHealthFlashInc = false;
			}
			
			if (lowHealthFlashInc)
			{
				// Each direction takes lowHealthFlashTimeSeconds, so at 0.5 seconds a full pulse
				// lasts about one second.
				lowHealthFlashBlend += Time.deltaTime/lowHealthFlashTimeSeconds;
				if (lowHealthFlashBlend >= 1.0f)
				{
					lowHealthFlashBlend = 1.0f;
					lowHealthFlashInc = false;
				}
			}
			else
			{
				lowHealthFlashBlend -= Time.deltaTime/lowHealthFlashTimeSeconds;
				if (lowHealthFlashBlend <= 0.0f)
				{
					lowHealthFlashBlend = 0.0f;
				}
			}
			
			Color col = Color.Lerp(startingColor, lowHealthFlashColor, lowHealthFlashBlend);
			guiTexture.color = col;
		}
	}
}
