/*
 * Each frame this polls static flags from GUICustomTalkScript, MenuScript, CreditsScript and
 * ObjectivesScript and writes the result into one component's enabled state, so visibility follows
 * those flags with no event wiring. Start just logs setup errors and changes nothing.
 */
using UnityEngine;

/// <summary>
/// Hides this GUIText, or failing that this GUITexture, while a talk wants the score hidden or any
/// menu is shown.
/// </summary>
public class GUIHideWhileTalkActive : MonoBehaviour 
{
	void Start ()
	{
		// Having neither component is only logged; Update then leaves this node untouched.
		if (guiText == null && guiTexture == null)
		{
			Debug.LogError("GUIHideWhileTalkActive script on " + gameObject.name + " has no GUIText or GUITexture on the same node.");
		}
		
		// The listed components are reported as conflicting when they share a node with this
		// script.
		Component conflictingComponent = GetComponent(typeof(RadarBack));
		if (conflictingComponent != null)
		{
			Debug.LogError("GUIHideWhileTalkActive script on " + gameObject.name + " is on the same node as RadarBack - it should be removed as they conflict.");
		}
		
		conflictingComponent = GetComponent(typeof(PlayerExtraLifeScript));
		if (conflictingComponent != null)
		{
			Debug.LogError("GUIHideWhileTalkActive script on " + gameObject.name + " is on the same node as PlayerExtraLifeScript - it should be removed as they conflict.");
		}
		
		conflictingComponent = GetComponent(typeof(PlayerBombIconScript));
		if (conflictingComponent != null)
		{
			Debug.LogError("GUIHideWhileTalkActive script on " + gameObject.name + " is on the same node as PlayerBombIconScript - it should be removed as they conflict.");
		}
		
		conflictingComponent = GetComponent(typeof(ScoreScript));
		if (conflictingComponent != null)
		{
			Debug.LogError("GUIHideWhileTalkActive script on " + gameObject.name + " is on the same node as ScoreScript - it should be removed as they conflict.");
		}
	}

	void Update () 
	{
		// The GUIText wins when present: a GUITexture on the same node is then never toggled and
		// keeps its own state.
		if (guiText != null)
		{
			// This is rewritten every frame, so another script toggling this component is
			// overridden. The text stays hidden until every queued talk that hides the score has
			// left the queue.
			guiText.enabled = !GUICustomTalkScript.TalkIsActiveHideScoreEtc && !MenuScript.MenuVisible && !CreditsScript.CreditsVisible && !ObjectivesScript.ObjectivesVisible;
		}
		else
		{
			if (guiTexture != null)
			{
				guiTexture.enabled = !GUICustomTalkScript.TalkIsActiveHideScoreEtc && !MenuScript.MenuVisible && !CreditsScript.CreditsVisible && !ObjectivesScript.ObjectivesVisible;
			}
		}
	}
}
