using UnityEngine;
 
public class PlayerThrustTurnScript : MonoBehaviour 
{
	public GameObject directionRing;
	
	// Use this for initialization
	void Start () 
	{
		// Registered in Start, so before the first Start PlayerScript still sees this as absent.
		PlayerScript.ThrustTurnScript = this; //Allow player to determine this object actually exists
		
    	//Hide direction ring
     	if (directionRing != null)
		{
			if (directionRing.guiTexture != null)
			{
				directionRing.guiTexture.enabled = false;
			}
		}
	}
	
	void OnDestroy()
	{
		PlayerScript.ThrustTurnScript = null; //Allow player to determine this object no longer exists
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	public void ClearCurrentTouchPosition()
	{
    	//Hide direction ring
     	if (directionRing != null)
		{
			if (directionRing.guiTexture != null)
			{
				directionRing.guiTexture.enabled = false;
			}
		}
	}
	
	public void SetCurrentTouchPosition(ref Vector2 touchPosition)
	{
		//Update thrust/turn ring position
		if (directionRing != null)
		{
			if (directionRing.guiTexture != null)
			{
				directionRing.guiTexture.enabled = true;
			
				// Converts a pixel touch to viewport coordinates, centring the ring on the touch
				// by subtracting half its inset size.
				float x = (touchPosition.x - directionRing.guiTexture.pixelInset.x - directionRing.guiTexture.pixelInset.width * 0.5f) / Screen.width;
				float y = (touchPosition.y - directionRing.guiTexture.pixelInset.y - directionRing.guiTexture.pixelInset.height * 0.5f) / Screen.height;
				
				// GUITexture positions are in viewport space (0 to 1); z is kept so draw order is
				// unchanged.
				directionRing.transform.position = new Vector3(x, y, directionRing.transform.position.z);
			}
		}
	}
}
