using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RadarVisibleObject : MonoBehaviour
{
	/// <summary>
	/// Shared registry read by RadarBack each frame; cleared per level because statics survive
	/// scene loads.
	/// </summary>
	private static ArrayList objectList = new ArrayList();
	public static ArrayList ObjectList
	{
		get
		{
			return objectList;
		}
	}
	
	private GameObject radarDot;
	/// <summary>
	/// Dot instance owned by this object; RadarBack creates and destroys it.
	/// </summary>
	public GameObject RadarDot
	{
		get
		{
			return radarDot;
		}
		set
		{
			radarDot = value;
		}
	}
	
	public bool showOnRadar = true;
	public Color radarColor = Color.white;
	
	public static void NewLevelWasLoaded()
	{
		objectList.Clear();
	}
	
	// Use this for initialization
	void Start ()
	{
		//Add to objectList
		if (!objectList.Contains(this))
		{
			objectList.Add(this);
		}
	}

	// Update is called once per frame
	void Update()
	{
	}
	
	void OnDestroy()
	{
		//Remove from objectList
		if (objectList.Contains(this))
		{
			objectList.Remove(this);
		}
		
		//Notify RadarBack
		RadarBack.RadarVisibleObjectDestroyed(this);
	}
}
