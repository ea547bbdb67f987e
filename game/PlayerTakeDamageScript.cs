using UnityEngine;
 
public class PlayerTakeDamageScript : MonoBehaviour 
{
	/// <summary>
	/// Applied once per entry into the trigger; zero disables it.
	/// </summary>
	public float damageOnFirstTouch = 0;
	/// <summary>
	/// Scaled by frame time while the player stays inside; zero disables continuous damage and its
	/// audio.
	/// </summary>
	public float damagePerSecond = 0;
	
	bool playerInside = false;
	
	// Use this for initialization
	void Start () 
	{
		if (collider == null)
		{
			Debug.LogError("PlayerTakeDamageScript " + gameObject.name + " is not attached to a collider!");
		}
		
		if (collider != null)
		{
			// Forced to a trigger so the player passes through and OnTriggerEnter/Exit fire
			// instead of a collision.
			collider.isTrigger = true;
		}
		
		if (renderer != null)
		{
			// The zone is invisible in play; the renderer only helps place it in the editor.
			renderer.enabled = false;
		}
		
		if (audio != null)
		{
			audio.enabled = false;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Audio plays only on frames where continuous damage was dealt.
		bool activateAudio = false;
		
		if (playerInside && damagePerSecond > 0 && HealthScript.PlayerHealthScript != null)
		{
			// At 10 per second and a 0.02 s frame this deals 0.2 damage.
			float damage = damagePerSecond * Time.deltaTime;
			HealthScript.PlayerHealthScript.TakeDamage(damage, false, false);
			activateAudio = true;
		}
		
		if (audio != null)
		{
			audio.enabled = activateAudio;
		}
	}
	
	// Handle when player enters/exitsthe damage zone
	void OnTriggerEnter(Collider other)
	{
		if (PlayerScript.PlayerObject != null)
		{
			//Check if other belongs to player
			Transform transform = other.transform;
			if (transform != null)
			{
				//Find player root object
				while (transform.parent != null)
				{
					// Colliders may sit on child objects, so walk up to the root before comparing
					// with the player object.
					transform = transform.parent;
				}
				
				if (PlayerScript.PlayerObject == transform.gameObject)
				{
					playerInside = true;
					
					//Take one-touch damage
					if (playerInside && damageOnFirstTouch > 0 && HealthScript.PlayerHealthScript != null)
					{
						HealthScript.PlayerHealthScript.TakeDamage(damageOnFirstTouch, false, false);
					}
				}
			}
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if (PlayerScript.PlayerObject != null)
		{
			//Check if other belongs to player
			Transform transform = other.transform;
			if (transform != null)
			{
				//Find player root object
				while (transform.parent != null)
				{
					transform = transform.parent;
				}
				
				if (PlayerScript.PlayerObject == transform.gameObject)
				{
					// Leaving resets the flag, so re-entering deals first-touch damage again.
					playerInside = false;
				}
			}
		}
	}
}
