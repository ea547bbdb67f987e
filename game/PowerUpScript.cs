/*
 * Keeps every live power-up in a shared static list, lets the player collect any that is close
 * enough, and counts pickups by type. Each instance joins the list in Start, may swap its
 * inspector type for a random pick from up to four allowed slots, and leaves the list in
 * OnDestroy. A caller passes the player object to TestPlayerPickUpAll; each hit plays a sound,
 * hands type and fraction to PlayerScript.PowerUp, bumps the counters and destroys the power-up.
 * NewLevelWasLoaded clears the list and counters, which would otherwise carry over between scenes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PowerUpScript : MonoBehaviour 
{
	/// <summary>
	/// none marks a random slot as unused; a pickup of this type still counts in the total but in
	/// no per-type counter.
	/// </summary>
	public enum PowerUpType
	{
		none,
		bullet,
		bounce,
		missile,
		beam
	};
	
	public PowerUpType powerUpType;
	public PowerUpType randomAllowed1;
	public PowerUpType randomAllowed2;
	public PowerUpType randomAllowed3;
	public PowerUpType randomAllowed4;
	public AudioClip pickUpSFX;
	public float powerUpFraction = 1;
	public float randomAllowed1Fraction = 1;
	public float randomAllowed2Fraction = 1;
	public float randomAllowed3Fraction = 1;
	public float randomAllowed4Fraction = 1;
	public float pickUpDistance = 2;
	public float pickUpSFXVolume = 1;
	
	/// <summary>
	/// Shared by all instances; it holds only power-ups whose Start has run and whose OnDestroy has
	/// not.
	/// </summary>
	private static ArrayList powerUpList = new ArrayList();
	
	private static int numCollectedTotal = 0;
	private static int numCollectedBullet = 0;
	private static int numCollectedBounce = 0;
	private static int numCollectedMissile = 0;
	private static int numCollectedBeam = 0;
	
	public static ArrayList PowerUpList
	{
		get
		{
			return powerUpList;
		}
	}
	
	
	public static int NumCollectedTotal
	{
		get
		{
			return numCollectedTotal;
		}
	}
	
	
	public static int NumCollectedBullet
	{
		get
		{
			return numCollectedBullet;
		}
	}
	
	
	public static int NumCollectedBounce
	{
		get
		{
			return numCollectedBounce;
		}
	}
	
	
	public static int NumCollectedMissile
	{
		get
		{
			return numCollectedMissile;
		}
	}
	
	
	public static int NumCollectedBeam
	{
		get
		{
			return numCollectedBeam;
		}
	}
	
	public static void NewLevelWasLoaded()
	{
		powerUpList.Clear();
		numCollectedTotal = 0;
		numCollectedBullet = 0;
		numCollectedBounce = 0;
		numCollectedMissile = 0;
		numCollectedBeam = 0;
	}
	

	// Use this for initialization
	void Start () 
	{
		//Add to list
		if (!powerUpList.Contains(this))
		{
			powerUpList.Add(this);
		}
		
		//Do any random stuff
		int countRandomType = 0;
		// Counts the used slots so one can be picked uniformly; with no slot used, the inspector
		// type and fraction stay.
		if (randomAllowed1 != PowerUpType.none)
		{	
			countRandomType++;
		}
		if (randomAllowed2 != PowerUpType.none)
		{	
			countRandomType++;
		}
		if (randomAllowed3 != PowerUpType.none)
		{	
			countRandomType++;
		}
		if (randomAllowed4 != PowerUpType.none)
		{	
			countRandomType++;
		}
		if (countRandomType > 0)
		{
			// The walk below decrements only on used slots, so index counts used slots rather than
			// slot numbers. Example: slots 1 and 3 used, a value of 0.7 gives index 1; slot 1
			// drops it to 0, slot 2 is skipped, slot 3 matches. The decrement after a match pushes
			// index below zero so no later slot matches.
			int index = (int)(Random.value * countRandomType);
			if (randomAllowed1 != PowerUpType.none)
			{
				if (index == 0)
				{
					powerUpType = randomAllowed1;
					powerUpFraction = randomAllowed1Fraction;
				}
				index--;
			}
			if (randomAllowed2 != PowerUpType.none)
			{
				if (index == 0)
				{
					powerUpType = randomAllowed2;
					powerUpFraction = randomAllowed2Fraction;
				}
				index--;
			}
			if (randomAllowed3 != PowerUpType.none)
			{
				if (index == 0)
				{
					powerUpType = randomAllowed3;
					powerUpFraction = randomAllowed3Fraction;
				}
				index--;
			}
			if (randomAllowed4 != PowerUpType.none)
			{
				if (index == 0)
				{
					powerUpType = randomAllowed4;
					powerUpFraction = randomAllowed4Fraction;
				}
				index--;
			}
		}
	}
	
	void OnDestroy()
	{
		//Remove from list
		if (powerUpList.Contains(this))
		{
			powerUpList.Remove(this);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	public static void TestPlayerPickUpAll(GameObject playerObject)
	{
		// Destroy on a hit takes effect after this frame's update, so OnDestroy removes the item
		// from the list only after this loop has finished.
		foreach (PowerUpScript item in powerUpList) 
		{
			item.TestPlayerPickUp(playerObject);
		}
	}
	
	private void TestPlayerPickUp(GameObject playerObject)
	{
		// Only x and y are compared; depth along z plays no part in pickup range.
		Vector2 playerPos = new Vector2(playerObject.transform.position.x, playerObject.transform.position.y);
		Vector2 powerUpPos = new Vector2(gameObject.transform.position.x, gameObject.transform.position.y);
		float distance = Vector2.Distance(playerPos, powerUpPos);
		if (distance < pickUpDistance)
		{
			if (pickUpSFX != null)
			{
				AudioSource.PlayClipAtPoint(pickUpSFX, gameObject.transform.position, pickUpSFXVolume);
			}
			
			PlayerScript.PowerUp(powerUpType, powerUpFraction);
			numCollectedTotal++;
			switch(powerUpType)
			{
				case PowerUpType.bullet: numCollectedBullet++; break;
				case PowerUpType.bounce: numCollectedBounce++; break;
				case PowerUpType.missile: numCollectedMissile++; break;
				case PowerUpType.beam: numCollectedBeam++; break;
			}
			Destroy(gameObject);
		}
	}
}
