/*
 * Keeps the game's score in static state, grants a life or a bomb when a threshold is crossed, and
 * shows the total through the first ScoreScript instance to update. Points can be added at once or
 * sent through a ScoreFlyScript copy, which adds them when its flight ends. If the flight cannot
 * be set up, the points are added immediately.
 */
using UnityEngine;

public class ScoreScript : MonoBehaviour 
{
    private static int score;
	private static ScoreScript scoreText;
	/// <summary>
	/// Set by the Score setter so that Update rewrites the text only after a change.
	/// </summary>
	private static bool updateText = true;
	
	public static int Score
	{
		get
		{
			return score;
		}
		set
		{
			score = value;
			updateText = true;
		}
	}
	
	public static void AddScore(int value)
	{
		int oldScore = Score;
		int newScore = Score + value;
		if (PlayerScript.PlayerObjectScript != null)
		{
			// Integer division counts thresholds passed. With scoreToGainLife 10000, going from
			// 9500 to 10500 gives 0 then 1, so one life is added; a single call adds at most one
			// life even if it passes several thresholds.
			int oldLives = oldScore / PlayerScript.PlayerObjectScript.scoreToGainLife;
			int newLives = newScore / PlayerScript.PlayerObjectScript.scoreToGainLife;
			if (oldLives != newLives)
			{
				PlayerScript.PlayerObjectScript.numberOfExtraLives = PlayerScript.PlayerObjectScript.numberOfExtraLives + 1;
			}
			
			int oldBombs = oldScore / PlayerScript.PlayerObjectScript.scoreToGainBomb;
			int newBombs = newScore / PlayerScript.PlayerObjectScript.scoreToGainBomb;
			if (oldBombs != newBombs)
			{
				PlayerScript.PlayerObjectScript.numberOfBombs = PlayerScript.PlayerObjectScript.numberOfBombs + 1;
			}
		}
		Score = newScore;
	}
	
	public static void AddFlyingScore(int value, GameObject fromObject, GameObject flyText)
	{
		if (fromObject != null)
		{
			Vector3 worldPos = fromObject.transform.position;
			AddFlyingScore(value, worldPos, flyText);
		}
		else
		{
			AddScore(value);
		}
	}
	
	public static void AddFlyingScore(int value, Vector3 worldPos, GameObject flyText)
	{
		//Add flying score
		if (scoreText == null || scoreText.guiText == null || flyText == null)
		{
			AddScore(value);
		}
		else
		{
			GameObject scoreFlyObject = Instantiate(flyText) as GameObject;
			if (scoreFlyObject == null)
			{
				AddScore(value);
			}
			else
			{
				ScoreFlyScript scoreFlyScript = scoreFlyObject.GetComponent(typeof(ScoreFlyScript)) as ScoreFlyScript;
				if (scoreFlyScript != null)
				{
					scoreFlyScript.Setup(value, worldPos, scoreText);
				}
				else
				{
					AddScore(value);
				}
			}
		}
	}
	
	public static void NewLevelWasLoaded()
	{
		Score = 0;
		updateText = true;
		// Cleared so the next level's ScoreScript claims the slot in its first Update.
		scoreText = null;
	}
	
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (scoreText == null)
		{
			scoreText = this;
		}
		
		if (updateText && guiText != null)
		{
			updateText = false;
			
			// D11 pads with zeros to eleven digits, so 42 shows as 00000000042.
			guiText.text = score.ToString("D11");
		}
		
		guiText.enabled = !GUICustomTalkScript.TalkIsActiveHideScoreEtc && !MenuScript.MenuVisible && !CreditsScript.CreditsVisible && !ObjectivesScript.ObjectivesVisible;
	}
}
