/*
 * Keeps one scroll offset, in reference-resolution pixels, that all scrolling GUI elements share.
 * CheckScroll runs at most once per frame, from Update here and from each element's LateUpdate. It
 * follows a single touch by id and turns its movement into a velocity. While no touch is tracked,
 * it coasts at that velocity until the nearest focus element in the direction of travel reaches
 * the screen centre. The result is added to totalX and totalY inside the inspector limits, and the
 * static getters fall back to fixed defaults when no instance is registered.
 */
using UnityEngine;

public class GUICameraScrollGlobal : MonoBehaviour {
	public int leftPixels;
	public int rightPixels;
	public int upPixels;
	public int downPixels;
	
	public int screenCentreWidthPixels;
	public int screenCentreHeightPixels;
	public float screenCentreScale = 1.0f;
	public float screenSideAlpha = 1.0f;
	
	public int screenCentreWidthPixelsName;
	public int screenCentreHeightPixelsName;
	public float screenCentreScaleName = 1.0f;
	public float screenSideAlphaName;
	
	public int screenCentreWidthPixelsScore;
	public int screenCentreHeightPixelsScore;
	public float screenCentreScaleScore = 1.0f;
	public float screenSideAlphaScore;
	
	public bool doFocusX = true;
	public bool doFocusY = false;
	
	/// <summary>
	/// Set in Start and cleared in OnDestroy; while it is null the limits read as 0, so CheckScroll
	/// clamps both totals to 0.
	/// </summary>
	public static GUICameraScrollGlobal ScrollGlobal;
	
	/// <summary>
	/// Frame number of the last CheckScroll run, used to ignore repeat calls in the same frame.
	/// </summary>
	static int lastFrame = -1;
	/// <summary>
	/// prevActive, prevId and prevPosition describe the tracked touch as it was last frame.
	/// </summary>
	static bool prevActive;
	static int prevId;
	static Vector2 prevPosition;
	
	static bool stillScrolling;
	/// <summary>
	/// Velocity in reference pixels per second; kept after the finger lifts so the offset coasts.
	/// </summary>
	static float speedX ;
	static float speedY ;
	
	/// <summary>
	/// Accumulated offset in reference pixels, added to every GUICameraScrollScript start position
	/// and zeroed by NewLevelWasLoaded.
	/// </summary>
	static float totalX;
	static float totalY;
	
	public static float LeftPixels {
		get {
			return ScrollGlobal != null ? ScrollGlobal.leftPixels : 0;
		}
	}
	public static float RightPixels {
		get {
			return ScrollGlobal != null ? ScrollGlobal.rightPixels : 0;
		}
	}
	public static float UpPixels {
		get {
			return ScrollGlobal != null ? ScrollGlobal.upPixels : 0;
		}
	}
	public static float DownPixels {
		get {
			return ScrollGlobal != null ? ScrollGlobal.downPixels : 0;
		}
	}
	
	public static float ScreenCentreScale {
		get {
			return ScrollGlobal != null ? ScrollGlobal.screenCentreScale : 1.0f;
		}
	}
	public static int ScreenCentreWidthPixels {
		get {
			return ScrollGlobal != null ? ScrollGlobal.screenCentreWidthPixels : 0;
		}
	}
	public static int ScreenCentreHeightPixels {
		get {
			return ScrollGlobal != null ? ScrollGlobal.screenCentreHeightPixels : 0;
		}
	}
	public static float ScreenSideAlpha {
		get {
			return ScrollGlobal != null ? ScrollGlobal.screenSideAlpha : 1.0f;
		}
	}
	
	public static float ScreenCentreScaleName {
		get {
			return ScrollGlobal != null ? ScrollGlobal.screenCentreScaleName : 1.0f;
		}
	}
	public static int ScreenCentreWidthPixelsName {
		get {
			return ScrollGlobal != null ? ScrollGlobal.screenCentreWidthPixelsName : 0;
		}
	}
	public static int ScreenCentreHeightPixelsName {
		get {
			return ScrollGlobal != null ? ScrollGlobal.screenCentreHeightPixelsName : 0;
		}
	}
	public static float ScreenSideAlphaName {
		get {
			return ScrollGlobal != null ? ScrollGlobal.screenSideAlphaName : 1.0f;
		}
	}
	
	public static float ScreenCentreScaleScore {
		get {
			return ScrollGlobal != null ? ScrollGlobal.screenCentreScaleScore : 1.0f;
		}
	}
	public static int ScreenCentreWidthPixelsScore {
		get {
			return ScrollGlobal != null ? ScrollGlobal.screenCentreWidthPixelsScore : 0;
		}
	}
	public static int ScreenCentreHeightPixelsScore {
		get {
			return ScrollGlobal != null ? ScrollGlobal.screenCentreHeightPixelsScore : 0;
		}
	}
	public static float ScreenSideAlphaScore {
		get {
			return ScrollGlobal != null ? ScrollGlobal.screenSideAlphaScore : 1.0f;
		}
	}
	
	public static bool DoFocusX {
		get {
			return ScrollGlobal != null ? ScrollGlobal.doFocusX : false;
		}
	}
	
	public static bool DoFocusY {
		get {
			return ScrollGlobal != null ? ScrollGlobal.doFocusY : false;
		}
	}
	
	/// <summary>
	/// Resets touch and velocity state but leaves totalX and totalY, which only NewLevelWasLoaded
	/// or the setters change.
	/// </summary>
	void Start()
	{
		ScrollGlobal = this;
		lastFrame = -1;
		prevActive = false;
		stillScrolling = false;
		speedX = 0;
		speedY = 0;
	}
	
	public static void NewLevelWasLoaded()
	{
		totalX = 0;
		totalY = 0;
		speedX = 0;
		speedY = 0;
		stillScrolling = false;
	}
	
	void OnDestroy()
	{
		ScrollGlobal = null;
	}
	
	void Update()
	{
		CheckScroll();
	}
	
	public static bool StillScrolling {
		get {
			return stillScrolling;
		}
	}
	
	public static float TotalX {
		get {
			return totalX;
		}
		set {
			totalX = value;
		}
	}
	public static float TotalY {
		get {
			return totalY;
		}
		set {
			totalY = value;
		}
	}
	
	public static void CheckScroll()
	{
		// Running once per frame keeps the many callers from advancing the totals repeatedly, and
		// a non-positive deltaTime would divide the velocity by zero.
		if (lastFrame == Time.frameCount || Time.deltaTime <= 0)
			return;
		lastFrame = Time.frameCount;
		// Real screen size over reference size; dividing touch movement by it gives reference
		// pixels, so a 20 pixel drag on a 960 wide screen with a 480 reference is 10.
		float scaleX = (float)Screen.width / GUIAutoResolution.screenDefaultWidth;
		float scaleY = (float)Screen.height / GUIAutoResolution.screenDefaultHeight;
		bool heldStill = false;
		
		if (MainScript.TouchCount() > 0)
		{
			bool hasTouch = true;
			
			// Search the current touches for the tracked id; finding it unreleased clears hasTouch
			// so it is not re-acquired below.
			if (prevActive)
			{
				for (int i = 0; i < MainScript.TouchCount(); i++)
				{
					Vector2 newPosition;
					int newId;
					bool newWasPressed, newWasClearOrReleased;
					MainScript.TouchGet(i, out newPosition, out newId, out newWasPressed, out newWasClearOrReleased);
					if (newWasClearOrReleased == false && newId == prevId)
					{
						// A touch that has not moved leaves speedX and speedY as they were, so a
						// finger held still keeps the last drag velocity for the coast after
						// release, but scrolls nothing while it is held.
						heldStill = newPosition.x == prevPosition.x && newPosition.y == prevPosition.y;
						hasTouch = false;
						if (!heldStill)
						{
							// Dividing by deltaTime here and multiplying by it below gives back
							// exactly this movement, so while dragging the content follows the
							// finger.
							float newSpeedX = (newPosition.x - prevPosition.x) / scaleX;
							float newSpeedY = (newPosition.y - prevPosition.y) / scaleY;
							speedX = newSpeedX / Time.deltaTime;
							speedY = newSpeedY / Time.deltaTime;
							if (Mathf.Abs(newSpeedX) > 0 || Mathf.Abs(newSpeedY) > 0)
								stillScrolling = true;
							prevActive = true;
							prevId = newId;
							prevPosition = newPosition;
						}
						break;
					}
				}
			}
			// The tracked touch is gone or was never set: adopt touch 0, or stop tracking if it
			// was released.
			if (hasTouch)
			{
				Vector2 newPosition;
				int newId;
				bool newWasPressed, newWasClearOrReleased;
				MainScript.TouchGet(0, out newPosition, out newId, out newWasPressed, out newWasClearOrReleased);
				if (newWasClearOrReleased == false)
				{
					prevActive = true;
					prevId = newId;
					prevPosition = newPosition;
				}
				else
				{
					prevActive = false;
				}
			}
		}
		else
		{
			prevActive = false;
		}
		
		
		
		float blockDistanceX = heldStill ? 0 : speedX * Time.deltaTime;
		float blockDistanceY = heldStill ? 0 : speedY * Time.deltaTime;
		
		// Only while no touch is tracked, choose a focus element to stop on.
		if (prevActive == false)
		{
			//Speed needs to be slowed for currently focused objects.
			float minDistanceX = 0;
			bool setDistanceX = false;
			float minDistanceY = 0;
			bool setDistanceY = false;
			foreach (GUICameraScrollScript scrollScript in GUICameraScrollScript.FocusList)
			{
				if (DoFocusX)
				{
					//If we think we'll end up scrolling right, we can't pass this object (to the right of where we should be)
					//If we think we'll end up scrolling left, we can't pass this object (to the left of where we should be).
					//But if we'll end up somewhere in between those, we should scroll right up to it.
					
					float targetX = Screen.width / 2.0f;
					// How far the offset must still move for this element to reach the screen
					// centre, in reference pixels.
					float distanceX = (targetX - scrollScript.CurrentX) / scaleX;
					
					// Moving right, the nearest element ahead (distance zero or more) wins, else
					// the one behind closest to zero; the first element is always taken by the
					// fallback below, so later ones only replace it, and distances 30, -5, 10 end
					// at 10.
					if (speedX > 0)
					{
						if (distanceX >= 0)
						{
							if (minDistanceX < 0 || distanceX < minDistanceX)
							{
								minDistanceX = distanceX;
								setDistanceX = true;
							}
						}
						else if (minDistanceX < 0 && distanceX > minDistanceX)
						{
							minDistanceX = distanceX;
							setDistanceX = true;
						}
					}
					else if (speedX < 0)
					{
						if (distanceX <= 0)
						{
							if (minDistanceX > 0 || distanceX > minDistanceX)
							{
								minDistanceX = distanceX;
								setDistanceX = true;
							}
						}
						else if (minDistanceX > 0 && distanceX < minDistanceX)
						{
							minDistanceX = distanceX;
							setDistanceX = true;
						}
					}
					if (setDistanceX == false)
					{
						minDistanceX = distanceX;
						setDistanceX = true;
					}
				}
				if (DoFocusY)
				{
					float targetY = Screen.height / 2.0f;
					float distanceY = (targetY - scrollScript.CurrentY) / scaleY;
					
					if (speedY > 0)
					{
						if (distanceY >= 0)
						{
							if (minDistanceY < 0 || distanceY < minDistanceY)
							{
								minDistanceY = distanceY;
								setDistanceY = true;
							}
						}
						else if (minDistanceY < 0 && distanceY > minDistanceY)
						{
							minDistanceY = distanceY;
							setDistanceY = true;
						}
					}
					else if (speedY < 0)
					{
						if (distanceY <= 0)
						{
							if (minDistanceY > 0 || distanceY > minDistanceY)
							{
								minDistanceY = distanceY;
								setDistanceY = true;
							}
						}
						else if (minDistanceY > 0 && distanceY < minDistanceY)
						{
							minDistanceY = distanceY;
							setDistanceY = true;
						}
					}
					if (setDistanceY == false)
					{
						minDistanceY = distanceY;
						setDistanceY = true;
					}
				}
			}
			float distanceVectorX = 0;
			float distanceVectorY = 0;
			if (setDistanceX)
				distanceVectorX = minDistanceX;
			if (setDistanceY)
				distanceVectorY = minDistanceY;
			
			// Stop on the chosen element when it lies ahead within this frame's step: at speedX
			// 600 and a 1/60 s frame the step is 10, so an element 4 away moves the offset 4 and
			// zeroes speedX.
			if (speedX > 0)
			{
				if (distanceVectorX >= 0 && distanceVectorX <= blockDistanceX)
				{
					blockDistanceX = distanceVectorX;
					speedX = 0;
				}
			}
			else if (speedX < 0)
			{
				if (distanceVectorX <= 0 && distanceVectorX >= blockDistanceX)
				{
					blockDistanceX = distanceVectorX;
					speedX = 0;
				}
			}
			if (speedY > 0)
			{
				if (distanceVectorY >= 0 && distanceVectorY <= blockDistanceY)
				{
					blockDistanceY = distanceVectorY;
					speedY = 0;
				}
			}
			else if (speedY < 0)
			{
				if (distanceVectorY <= 0 && distanceVectorY >= blockDistanceY)
				{
					blockDistanceY = distanceVectorY;
					speedY = 0;
				}
			}
			
			// Cleared as soon as no touch is tracked, even while the offset is still coasting.
			stillScrolling = false;
		}
		
		totalX += blockDistanceX;
		totalY += blockDistanceY;
		
		// Keeps totalX within -LeftPixels to RightPixels and totalY within -DownPixels to
		// UpPixels; with RightPixels 100 a total of 103 becomes 100.
		if (totalX > RightPixels)
		{
			blockDistanceX -= totalX - RightPixels;
			totalX = RightPixels;
		}
		else if (totalX < -LeftPixels)
		{
			blockDistanceX -= totalX + LeftPixels;
			totalX = -LeftPixels;
		}
		if (totalY > UpPixels)
		{
			blockDistanceY -= totalY - UpPixels;
			totalY = UpPixels;
		}
		else if (totalY < -DownPixels)
		{
			blockDistanceY -= totalY + DownPixels;
			totalY = -DownPixels;
		}
	}
	
	/// <summary>
	/// Eases toward aimValue independently of frame rate by compounding fractionPer60th per 1/60 s,
	/// so 0.1 over 2/60 s closes 19 percent of the gap; a change of 0 or less keeps value and 1 or
	/// more returns aimValue.
	/// </summary>
	static float Damp(float value, float aimValue, float fractionPer60th, float timeSeconds)
	{
		float change = 1.0f - Mathf.Pow((1.0f - fractionPer60th), 60 * timeSeconds);//change == fractionPer60th when timeSeconds is 1/60
		if (change <= 0)
			return value;
		if (change >= 1.0f)
			return aimValue;
		value += (aimValue - value) * change;
		return value;
	}
}
