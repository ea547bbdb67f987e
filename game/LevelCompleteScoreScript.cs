using UnityEngine;

/// <summary>
/// Shows the running score on the level complete screen every frame.
/// </summary>
public class LevelCompleteScoreScript : MonoBehaviour {

// MONOBEHAVIOUR METHODS
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Zero-padded to 11 digits, for example 4200 becomes 00000004200.
		if (guiText != null) {
			// update the score display
			guiText.text = ScoreScript.Score.ToString("D11");
		}
	}
	
}
