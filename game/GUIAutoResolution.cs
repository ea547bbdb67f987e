/*
 * Keeps a GUIText or GUITexture placed and sized as the screen resolution changes, using a
 * 1280x800 reference layout. Start turns the element's position and pixel offset into a pixel
 * rectangle on that reference screen and records its offset from the chosen horizontal and
 * vertical anchor. Update, only when the screen size changes, scales that rectangle and offset,
 * re-anchors it on the real screen, writes back the normalised position, and either swaps the text
 * font or resizes the texture.
 */
using UnityEngine;

public class GUIAutoResolution : MonoBehaviour {

public const int screenDefaultWidth = 1280;
public const int screenDefaultHeight = 800;
public AttachX attachX;
public AttachY attachY;
public bool doScale = true;
public float shrinkScale1 = 0.75f;
public Font shrinkFont1;
public float shrinkScale2 = 0.5f;
public Font shrinkFont2;
public float growScale1 = 1.5f;
public Font growFont1;
public float growScale2 = 2f;
public Font growFont2;

private Font originalFont;
private float offsetX;
private float offsetY;
private float startPositionX;
private float startPositionY;
private float startPixelOffsetX;
private float startPixelOffsetY;
private float startWidth;
private float startHeight;
private Rect startRect;

private int lastWidth = screenDefaultWidth;
private int lastHeight = screenDefaultHeight;
private float currentScale = 1f;

public float CurrentScale
	{
	get {return(currentScale);}
	}

public enum AttachX
	{
	auto,
	left,
	right,
	middle,
	none
	}

public enum AttachY
	{
	auto,
	top,
	bottom,
	middle,
	none
	}

void Start () {

if(guiText != null || guiTexture != null)
	{
	startPositionX = transform.position.x;
	startPositionY = transform.position.y;
	
	if(guiText != null)
		{
		startPixelOffsetX = guiText.pixelOffset.x;
		startPixelOffsetY = guiText.pixelOffset.y;
		originalFont = guiText.font;
		}
	else if(guiTexture != null)
		{
		startPixelOffsetX = guiTexture.pixelInset.x;
		startPixelOffsetY = guiTexture.pixelInset.y;
		startWidth = guiTexture.pixelInset.width;
		startHeight = guiTexture.pixelInset.height;
		}
	
	// Position is a 0-1 fraction of the screen, so it is turned into reference pixels and the
	// pixel offset added. A GUIText leaves width and height at 0, so its rectangle is a point.
	startRect.xMin = startPixelOffsetX + startPositionX * GUIAutoResolution.screenDefaultWidth;
	startRect.xMax = startRect.xMin + startWidth;
	startRect.yMin = startPixelOffsetY + startPositionY * GUIAutoResolution.screenDefaultHeight;
	startRect.yMax = startRect.yMin + startHeight;
	
	switch(attachX)
		{
		case AttachX.auto:
			// Auto picks the nearest of left edge, right edge or centre and stores the choice, so
			// Update never sees auto. Example: xMin 100 and width 200 give 100, -980 and -440, so
			// left with offset 100.
			float diffXleft = startRect.xMin;
			float diffXright = startRect.xMax - GUIAutoResolution.screenDefaultWidth;
			float diffXcenter = startRect.center.x - GUIAutoResolution.screenDefaultWidth / 2;
			if(Mathf.Abs(diffXleft) < Mathf.Abs(diffXright) && Mathf.Abs(diffXleft) < Mathf.Abs(diffXcenter))
				{
				attachX = AttachX.left;
				offsetX = diffXleft;
				}
			else if(Mathf.Abs(diffXright) < Mathf.Abs(diffXcenter))
				{
				attachX = AttachX.right;
				offsetX = diffXright;
				}
			else
				{
				attachX = AttachX.middle;
				offsetX = diffXcenter;
				}	
			
			break;
			
		case AttachX.left:
			offsetX = startRect.xMin;
			break;
			
		case AttachX.right:
			offsetX = startRect.xMax - GUIAutoResolution.screenDefaultWidth;
			break;
			
		case AttachX.middle:
			offsetX = startRect.center.x - GUIAutoResolution.screenDefaultWidth / 2;
			break;
		}
	
	switch(attachY)
		{
		case AttachY.auto:
			// Top measures yMax against 800 and bottom uses yMin, so y grows upward; ties fall
			// through to bottom or middle as in X.
			float diffYtop = startRect.yMax - GUIAutoResolution.screenDefaultHeight;
			float diffYbottom = startRect.yMin;
			float diffYcenter = startRect.center.y - GUIAutoResolution.screenDefaultHeight / 2;
			if(Mathf.Abs(diffYtop) < Mathf.Abs(diffYbottom) && Mathf.Abs(diffYtop) < Mathf.Abs(diffYcenter))
				{
				attachY = AttachY.top;
				offsetY = diffYtop;
				}
			else if(Mathf.Abs(diffYbottom) < Mathf.Abs(diffYcenter))
				{
				attachY = AttachY.bottom;
				offsetY = diffYbottom;
				}
			else
				{
				attachY = AttachY.middle;
				offsetY = diffYcenter;
				}	
			
			break;
			
		case AttachY.top:
			offsetY = startRect.yMax - GUIAutoResolution.screenDefaultHeight;
			break;
			
		case AttachY.bottom:
			offsetY = startRect.yMin;
			break;
			
		case AttachY.middle:
			offsetY = startRect.center.y - GUIAutoResolution.screenDefaultHeight / 2;
			break;
		}
	}
}

void Update () {
if(guiText != null || guiTexture != null)
	{
	int newWidth = Screen.width;
	int newHeight = Screen.height;
	
	// lastWidth and lastHeight start at the reference size, so a screen of exactly 1280x800 never
	// runs this block and keeps the layout from Start.
	if(newWidth != lastWidth || newHeight != lastHeight)
		{
		lastWidth = newWidth;
		lastHeight = newHeight;
		
		float scale = 1f;
		if(doScale)
			{
			float widthScale = (float) Screen.width / screenDefaultWidth;
			float heightScale = (float) Screen.height / screenDefaultHeight;
			// The smaller ratio keeps the element inside both axes. Example: 1920x1080 gives 1.5
			// and 1.35, so scale 1.35.
			scale = widthScale < heightScale ? widthScale : heightScale; // Minimum value
			}
		
		currentScale = scale;
		
		float w = startRect.width * scale;
		float h = startRect.height * scale;
		float xOffset = offsetX * scale;
		float yOffset = offsetY * scale;
		
		Rect newRect = startRect;
	
		// With none, that axis keeps the unscaled reference-pixel values from startRect.
		switch(attachX)
			{
			case AttachX.left:
				newRect.xMin = 0 + xOffset;
				newRect.xMax = 0 + xOffset + w;
				break;
				
			case AttachX.right:
				// Right and top offsets are distances from the far edge: an xMax of 1260 gives
				// offsetX -20, which at scale 1.35 on a 1920-wide screen puts xMax at 1893.
				newRect.xMin = Screen.width + xOffset - w;
				newRect.xMax = Screen.width + xOffset;
				break;
				
			case AttachX.middle:
				newRect.xMin = Screen.width / 2 + xOffset - w / 2;
				newRect.xMax = Screen.width / 2 + xOffset + w / 2;
				break;
			}
			
		switch(attachY)
			{
			case AttachY.top:
				newRect.yMin = Screen.height + yOffset - h;
				newRect.yMax = Screen.height + yOffset;
				break;
				
			case AttachY.bottom:
				newRect.yMin = 0 + yOffset;
				newRect.yMax = 0 + yOffset + h;
				break;
				
			case AttachY.middle:
				newRect.yMin = Screen.height / 2 + yOffset - h / 2;
				newRect.yMax = Screen.height / 2 + yOffset + h / 2;
				break;
			}

		// The pixel offset or inset is left as it was, so it is subtracted here and the position
		// alone carries the move.
		float newPositionX = (newRect.xMin - startPixelOffsetX) / Screen.width;
		float newPositionY = (newRect.yMin - startPixelOffsetY) / Screen.height;
		transform.position = new Vector3(newPositionX, newPositionY, transform.position.z);
		
		if(guiText != null)
			{
			// Shrink fonts are tried smallest first, then grow fonts largest first; the first
			// assigned font whose threshold the scale meets wins. Scale 0.6 skips shrinkFont2 at
			// 0.5 and takes shrinkFont1 at 0.75.
			if(shrinkFont2 != null && scale <= shrinkScale2)
				{
				guiText.font = shrinkFont2;
				}
			else if(shrinkFont1 != null && scale <= shrinkScale1)
				{
				guiText.font = shrinkFont1;
				}
			else if(growFont2 != null && scale >= growScale2)
				{
				guiText.font = growFont2;
				}
			else if(growFont1 != null && scale >= growScale1)
				{
				guiText.font = growFont1;
				}
			else
				{
				guiText.font = originalFont;
				}
			}
		else if(guiTexture != null)
			{
			// Only the inset size changes; its x and y stay at the values read in Start.
			Rect newPixelInset = guiTexture.pixelInset;
			newPixelInset.width = w;
			newPixelInset.height = h;
			guiTexture.pixelInset = newPixelInset;
			}
		}
	}
}

}
