using UnityEngine;
 
public class PlayerShieldScript : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		
	}
	
	void OnDestroy() 
	{
		// Clears the static handle so PlayerScript can tell the shield is gone.
		PlayerScript.ShieldScript = null;
	}
	
	// Update is called once per frame
	void Update() 
	{
		// Re-registered every frame, so the static handle points at whichever shield updated last.
		PlayerScript.ShieldScript = this;
	}
}
