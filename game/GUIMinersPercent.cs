/*
 * Sets the ring to the share of this level's miners not destroyed; for example, 10 created and 3
 * destroyed gives 0.7.
 */
using UnityEngine;

public class GUIMinersPercent : GUIRingPercent
{
	void Start ()
	{
		base.Start();
	}
	
	void Update ()
	{
		float lfraction = 0f;
		if (MinerScript.TotalCreatedOnThisLevel > 0)
		{
			lfraction = 1f - (float)MinerScript.TotalDestroyedOnThisLevel / MinerScript.TotalCreatedOnThisLevel;
		}
		fraction = lfraction;
		
		base.Update();
	}
}
