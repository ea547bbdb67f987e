/*
 * Fills its GUIText with fixed story text and slides it left at a rate scaled by frame time.
 */
using UnityEngine;

public class GUIscrollText : MonoBehaviour
{
	/// <summary>
	/// Holds only x and y, so assigning it to the position sets z to 0.
	/// </summary>
	private Vector2 scrollPosition;
	void Start ()
	{
		scrollPosition = guiText.transform.position;
		guiText.text = "Following the rapid expansion into the universe, Earths natural resources have dwindled to a minimum. " +
				"In 3041 Earths Government passed an order to search out planets and asteroids ripe for harvesting and capable of supplying Earths needs. " +
				"However upon colonisation it quickly became apparent that we were not the only intelligent life form in the universe, nor were we the only planet which desperately needed resources. " +
				"The damage and human toll soared, so as part of Earths response to this new alien threat, a task force was set up. YOU are are part of this force, tasked with the protection of the new colonies. " +
				"Your extremely manoeuvrable craft, built by a highly secretive and hairy group of 'Boffins' will assist you in defending Earths mining efforts on these new worlds from an invading alien force. " +
				"Protect and save the miners at all cost, even the ones that have a vending machine love affair! and secure Earths desperately needed resources.";
	}
	
	void Update ()
	{
		// Multiplying by Time.deltaTime makes it move 0.1 viewport units per second at any frame
		// rate, one screen width in 10 seconds.
		scrollPosition.x -= 0.1f * Time.deltaTime;
		guiText.transform.position = scrollPosition;
	}
}
