/*
 * Fills its GUIText with fixed intro text and slides it left by a fixed amount every frame, so the
 * speed depends on the frame rate.
 */
using UnityEngine;

public class GUIlevelSelectText : MonoBehaviour
{
	/// <summary>
	/// Only x and y are kept here, so writing this back sets the position's z to 0.
	/// </summary>
	private Vector2 scrollPosition;
	void Start ()
	{
		scrollPosition = guiText.transform.position;
		guiText.text = "Welcome Gravity Hero !  " +
				"I am Hector FoRnus commander of Earths Rapid Offworld Response unit or ERor for short. " +
				"We are facing a grave danger so let me quickly bring you up to date on the situation and how we got here...  " +
				"Following the rapid expansion into the universe, Earths natural resources have dwindled to a minimum. " +
				"In 3041 Earths Government issued an order to search out planets and asteroids ripe for harvesting and capable of supplying Earths needs. " +
				"However upon colonisation it quickly became apparent that we were not the only intelligent life form in the universe, nor were we the only planet which desperately needed resources. " +
				"As part of Earths response to this new alien threat a task force was set up to combat this threat, you are are part of this force, tasked with the protection of the new colonies. " +
				"Piloting your highly manoeuvrable craft you must defend Earths mining efforts on these new worlds from an invading alien force. " +
				"Protect the miners at all cost and secure Earths desperately needed resources. " +
				"Now quickly there isn't a moment to loose!";
	}
	
	void Update ()
	{
		// Moves 0.0009 viewport units per frame: at 60 frames per second that is about 0.054 per
		// second, or around 18 seconds per screen width.
		scrollPosition.x -= 0.0009f;
		guiText.transform.position = scrollPosition;
	}
}
