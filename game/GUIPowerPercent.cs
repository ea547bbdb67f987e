/*
 * Sets the ring from the player's bullet or bounce power-up fraction. When powerType is none, the
 * fraction is left as it was.
 */
using UnityEngine;

public class GUIPowerPercent : GUIRingPercent
{
	public enum PowerType
	{
		none,
		bullet,		
		bounce
	};
	
	public PowerType powerType;
	
	void Start ()
	{
		base.Start();
	}
	
	void Update() 
	{
		switch (powerType)
		{
			case PowerType.bullet:
				fraction = PlayerScript.GetPowerUpFraction(PowerUpScript.PowerUpType.bullet);
				break;
			case PowerType.bounce:
				fraction = PlayerScript.GetPowerUpFraction(PowerUpScript.PowerUpType.bounce);
				break;
		}
		
		base.Update();
	}
}
