using UnityEngine;

public class ScoreFlyScript : MonoBehaviour 
{
	public float timeWaitSeconds = 1;
	public float timeFlySeconds = 1;
	public float startScale = 1;
	public float endScale = 1;
	
	private int score = 0;
	private float waiting = 0;
	private float flying = 0;
	
	private Vector3 startPosWorld = Vector3.zero;
	private Vector3 startPosScreen = Vector3.zero;
	private Vector3 endPosScreen = Vector3.zero;
	
	int initialFontSize = 16;

	// Use this for initialization
	void Start () 
	{	
	}
	
	/// <summary>
	/// Must be called right after instantiating; it sets the value, start point and target corner
	/// of the score text.
	/// </summary>
	public void Setup(int value, Vector3 posWorld, ScoreScript scoreText)
	{
		score = value;
		startPosWorld = posWorld;
		Rect rect = scoreText.guiText.GetScreenRect();
		// Target is the top-right corner of the score text, in viewport coordinates.
		endPosScreen = new Vector3(rect.xMax / Screen.width, rect.yMax / Screen.height, 0);
		
		UpdateStartPosition();
		//Update font
		if (guiText != null)
		{
			//Set text to score
			guiText.text = score.ToString();
			
			//Set scale
			initialFontSize = guiText.fontSize;
			// Original size is remembered so later scaling is relative to the prefab font size.
			guiText.fontSize = (int)(initialFontSize * startScale);
		}
	}
	
	private void UpdateStartPosition()
	{
		//Convert world-space position to GUI position
		Vector3 screenPos = Camera.mainCamera.WorldToScreenPoint(startPosWorld);
		startPosScreen = new Vector3(screenPos.x / Screen.width, screenPos.y / Screen.height, 0);
		//Set object position
		transform.position = startPosScreen;
	}
	
	// Update is called once per frame
	void Update () 
	{
		//Wait a bit before starting to fly
		if (waiting < timeWaitSeconds)
		{
			waiting += Time.deltaTime;
			// While waiting, the popup follows the world point as the camera scrolls.
			UpdateStartPosition();
		}
		else
		{
			//Scale flying time based on distance to travel
			float scaleTime = Vector3.Distance(startPosScreen, endPosScreen);
			if (scaleTime > 1)
			{
				scaleTime = 1;
			}
			if (flying < timeFlySeconds * scaleTime)
			{
				//Increment
				flying += Time.deltaTime;
				
				//Update position
				float flyingTime = flying / (timeFlySeconds * scaleTime);
				
				if (flyingTime < 0)
				{
					flyingTime = 0;
				}
				else if (flyingTime > 1)
				{
					flyingTime = 1;
				}
				transform.position = Vector3.Lerp(startPosScreen, endPosScreen, flyingTime);
				
				//Update font
				if (guiText != null)
				{
					float scale = startScale + (endScale - startScale) * flyingTime;
					guiText.fontSize = (int)(initialFontSize * scale);
				}
			}
			else
			{
				//Add score to total when done
				ScoreScript.AddScore(score);
				
				//Destroy object
				Destroy(gameObject);
			}
		}
	}
}
