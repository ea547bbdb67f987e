using UnityEngine;

public class LevelScoreScript : MonoBehaviour {

	/// <summary>
	/// The best score for this level is read once in Start, so the label shows the value from when
	/// it appeared.
	/// </summary>
	public MainScript.Levels level;
	
// MonoBehaviour methods
	
	// Use this for initialization
	void Start () {
		// on start, read off the level score for the level from the main script
		if (guiText != null) {
			int bestScore = MainScript.LevelBestScore(level);
			// Shown without padding.
			guiText.text = "" + bestScore;
		} else {
			Debug.LogError("LevelScoreScript " + gameObject.name + " not attached to a GUIText");
		}
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
