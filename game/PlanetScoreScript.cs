using UnityEngine;

public class PlanetScoreScript : MonoBehaviour
{
	public MainScript.Planets planet;

	// Use this for initialization
	void Start ()
	{
		if (guiText != null) {
			// Reads the score once at start; later score changes are not shown until the scene
			// reloads.
			int score = MainScript.PlanetTotalScore(planet);
			guiText.text = string.Empty + score;
		} else {
			Debug.LogError("PlanetScoreScript " + this.gameObject.name + " not attached to a GUIText");
		}
	}
	
	// Update is called once per frame
	void Update()
	{
	}
}
