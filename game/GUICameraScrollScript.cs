/*
 * Places one GUIText or GUITexture each frame at its starting point plus the shared scroll offset
 * kept by GUICameraScrollGlobal. Start records the element's position in reference-resolution
 * pixels and adds focus elements to a static list. LateUpdate has the global script advance the
 * scroll, applies the offset, then scales and fades the element by its distance from the reference
 * centre. It maps the result onto the real screen and stores it as CurrentX and CurrentY, which
 * the global script reads to stop coasting on focus elements.
 */
using UnityEngine;
using System.Collections;

public class GUICameraScrollScript : MonoBehaviour {
	/// <summary>
	/// Picks which set of global centre values applies; focus uses scale 1 and alpha 1 and skips
	/// the distance falloff.
	/// </summary>
	public enum ScaleType
	{
		planet,
		name,
		score,
		focus,
	}
	public ScaleType scaleType;
	public bool focusInScreenCentre;
	
	float startWidth;
	float startHeight;
	float startX;
	float startY;
	bool setCurrentX;
	float currentX;
	float currentY;
	
	public float ScreenCentreScale {
		get {
			switch (scaleType)
			{
				case ScaleType.planet:
				default:
					return GUICameraScrollGlobal.ScreenCentreScale;
				case ScaleType.name:
					return GUICameraScrollGlobal.ScreenCentreScaleName;
				case ScaleType.score:
					return GUICameraScrollGlobal.ScreenCentreScaleScore;
				case ScaleType.focus:
					return 1.0f;
			}
		}
	}
	
	public int ScreenCentreWidthPixels {
		get {
			switch (scaleType)
			{
				case ScaleType.planet:
				default:
					return GUICameraScrollGlobal.ScreenCentreWidthPixels;
				case ScaleType.name:
					return GUICameraScrollGlobal.ScreenCentreWidthPixelsName;
				case ScaleType.score:
					return GUICameraScrollGlobal.ScreenCentreWidthPixelsScore;
				case ScaleType.focus:
					return 0;
			}
		}
	}
	
	public int ScreenCentreHeightPixels {
		get {
			switch (scaleType)
			{
				case ScaleType.planet:
				default:
					return GUICameraScrollGlobal.ScreenCentreHeightPixels;
				case ScaleType.name:
					return GUICameraScrollGlobal.ScreenCentreHeightPixelsName;
				case ScaleType.score:
					return GUICameraScrollGlobal.ScreenCentreHeightPixelsScore;
				case ScaleType.focus:
					return 0;
			}
		}
	}
	
	public float ScreenSideAlpha {
		get {
			switch (scaleType)
			{
				case ScaleType.planet:
				default:
					return GUICameraScrollGlobal.ScreenSideAlpha;
				case ScaleType.name:
					return GUICameraScrollGlobal.ScreenSideAlphaName;
				case ScaleType.score:
					return GUICameraScrollGlobal.ScreenSideAlphaScore;
				case ScaleType.focus :
					return 1.0f;
			}
		}
	}
	
	/// <summary>
	/// Shared by all instances and walked by GUICameraScrollGlobal.CheckScroll; Start adds an
	/// element at most once, OnDestroy removes it and NewLevelWasLoaded empties it.
	/// </summary>
	static System.Collections.ArrayList focusList = new System.Collections.ArrayList();
	
	public static System.Collections.ArrayList FocusList {
		get {
			return focusList;
		}
	}
	
	GUIAutoResolution autoResolutionScript;
	
	public static void NewLevelWasLoaded()
	{
		focusList.Clear();
	}
	
	// Use this for initialization
	void Start () {
		if (guiText != null)
		{
			startWidth = 0;
			startHeight = 0;
			// Reference-pixel position is the viewport position times the reference size plus the
			// pixel offset; textures add half their inset size so the point is their centre.
			startX = guiText.pixelOffset.x + guiText.transform.position.x * GUIAutoResolution.screenDefaultWidth;
			startY = guiText.pixelOffset.y + guiText.transform.position.y * GUIAutoResolution.screenDefaultHeight;
		}
		else if (guiTexture != null)
		{
			startWidth = guiTexture.pixelInset.width;
			startHeight = guiTexture.pixelInset.height;
			startX = guiTexture.pixelInset.x + guiTexture.transform.position.x * GUIAutoResolution.screenDefaultWidth + startWidth * 0.5f;
			startY = guiTexture.pixelInset.y + guiTexture.transform.position.y * GUIAutoResolution.screenDefaultHeight + startHeight * 0.5f;
		}
		else
		{
			Debug.LogError ("GUICameraScrollScript " + gameObject.name + " is not attached to a GUIText or GUITexture");
		}
		
		// May be missing, in which case the texture size multiplier is 1.
		autoResolutionScript = gameObject.GetComponent(typeof(GUIAutoResolution)) as GUIAutoResolution;
		
		if (scaleType == ScaleType.focus || focusInScreenCentre)
		{
			if (focusList.Contains(this) == false)
			{
				focusList.Add(this);
			}
		}
	}
	
	void OnDestroy()
	{
		if (focusList.Contains(this))
		{
			focusList.Remove(this);
		}
	}
	
	public float CurrentX {
		get {
			return currentX;
		}
	}
	public float CurrentY {
		get {
			return currentY;
		}
	}
	
	// Update is called once per frame
	void LateUpdate () {
		if (setCurrentX == false)
		{
			setCurrentX = true;
			if (guiText != null)
			{
				currentX = guiText.pixelOffset.x + guiText.transform.position.x * Screen.width;
				currentY = guiText.pixelOffset.y + guiText.transform.position.y * Screen.height;
			}
			else if (guiTexture != null)
			{
				currentX = guiTexture.pixelInset.x + guiTexture.transform.position.x * Screen.width + guiTexture.pixelInset.width * 0.5f;
				currentY = guiTexture.pixelInset.y + guiTexture.transform.position.y * Screen.height + guiTexture.pixelInset.height * 0.5f;
			}
		}
		
		// Advances the scroll if nothing has yet this frame, so the offset read next is current.
		GUICameraScrollGlobal.CheckScroll();
		float newX = startX + GUICameraScrollGlobal.TotalX;
		float newY = startY + GUICameraScrollGlobal.TotalY;
		
		float scale = ScreenCentreScale;
		float alpha = ScreenSideAlpha;
		if (scaleType != ScaleType.focus)
		{
			if (ScreenCentreWidthPixels > 0)
			{
				// Distances are from the reference screen centre. Scale and alpha ease from their
				// centre values at distance 0 to scale 1 and the side alpha at the width limit;
				// with width 200 at distance 100, a centre scale of 1.5 gives 1.25.
				float xDistance = Mathf.Abs(newX - GUIAutoResolution.screenDefaultWidth / 2);
				if (xDistance >= ScreenCentreWidthPixels)
				{
					scale = 1.0f;
					alpha = ScreenSideAlpha;
				}
				else
				{
					scale = 1.0f + (scale - 1.0f) * (1 - xDistance / ScreenCentreWidthPixels);
					alpha += (1 - alpha) * (1 - xDistance / ScreenCentreWidthPixels);
				}
			}
			// The vertical pass starts from the horizontal result, and a distance at or past the
			// height limit resets scale to 1 and alpha to the side value whatever the horizontal
			// pass gave; with side alpha 0.5, width 200 and distance 50 the horizontal pass yields
			// 0.875.
			if (ScreenCentreHeightPixels > 0)
			{
				float yDistance = Mathf.Abs(newY - GUIAutoResolution.screenDefaultHeight / 2);
				if (yDistance >= ScreenCentreHeightPixels)
				{
					scale = 1.0f;
					alpha = ScreenSideAlpha;
				}
				else
				{
					scale = 1.0f + (scale - 1.0f) * (1 - yDistance / ScreenCentreHeightPixels);
					alpha += (1 - alpha) * (1 - yDistance / ScreenCentreHeightPixels);
				}
			}
		}
		
		// Maps reference coordinates onto the real screen around its centre: reference width 480,
		// screen width 960 and newX 340 give (340 - 240) * 2 + 480 = 680.
		newX = (newX - GUIAutoResolution.screenDefaultWidth / 2) * ((float)Screen.width / GUIAutoResolution.screenDefaultWidth) + Screen.width * 0.5f;
		newY = (newY - GUIAutoResolution.screenDefaultHeight / 2) * ((float)Screen.height / GUIAutoResolution.screenDefaultHeight) + Screen.height * 0.5f;
		// Stored in real screen pixels, the space CheckScroll measures focus distances in.
		currentX = newX;
		currentY = newY;
		
		if (guiText != null)
		{
			// pixelOffset and pixelInset are relative to the transform's viewport position, so
			// that part is subtracted.
			newX -= guiText.transform.position.x * Screen.width;
			newY -= guiText.transform.position.y * Screen.height;
			guiText.pixelOffset = new Vector2(newX, newY);
			Color c = guiText.material.color;
			c.a = alpha;
			guiText.material.color = c;
		}
		else if (guiTexture != null)
		{
			newX -= guiTexture.transform.position.x * Screen.width;
			newY -= guiTexture.transform.position.y * Screen.height;
			scale *= autoResolutionScript != null ? autoResolutionScript.CurrentScale : 1.0f;
			// The inset is centred on the computed point and sized from the start size; text only
			// takes the alpha, never the scale.
			guiTexture.pixelInset = new Rect(newX - startWidth * scale * 0.5f, newY - startHeight * scale * 0.5f, startWidth * scale, startHeight * scale);
			Color c = guiTexture.color;
			c.a = alpha;
			guiTexture.color = c;
		}
	}
}
