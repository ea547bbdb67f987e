/*
 * Turns its object into an invisible trigger volume. When the player's hierarchy enters it, the
 * player is moved onto the destination's collider bounds, keeping the player's z.
 */
using UnityEngine;

public class WarpPlayerScript : MonoBehaviour
{
	public GameObject destination;
	
	// Use this for initialization
	void Start ()
	{
		if (collider != null)
		{
			collider.isTrigger = true;
		}
		if (renderer != null)
		{
			renderer.enabled = false;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (destination != null && destination.collider != null)
		{
			if (PlayerScript.PlayerObject != null)
			{
				Transform transformToSearch = other.transform;
				
				if (transformToSearch != null)
				{
					while (transformToSearch.parent != null)
					{
						transformToSearch = transformToSearch.parent;
					}
					if (PlayerScript.PlayerObject == transformToSearch.gameObject)
					{
						// NOTE: this may not be exit point from plane... 
						Vector3 before = PlayerScript.PlayerObject.transform.position;
						// ClosestPointOnBounds works on the destination collider's axis-aligned
						// bounding box, so the player lands at the point of that box nearest its
						// position on entry; only x and y are used.
						Vector3 after = destination.collider.ClosestPointOnBounds(before);
						PlayerScript.PlayerObject.transform.position = new Vector3(after.x, after.y, before.z);
					}
				}
				
			}
		}
	}
}
