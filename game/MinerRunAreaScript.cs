/*
 * Marker boxes that hide their renderer, register in a shared static list and compute axis-aligned
 * bounds from their rotation. FindRunArea returns the first registered area holding a position,
 * and MainScript empties the list after each scene load.
 */
using UnityEngine;
using System.Collections;

public class MinerRunAreaScript : MonoBehaviour {
	
	// Properties set by this
	private float yTop;
	public float YTop { get { return yTop; } }
	private float yBottom;
	public float YBottom { get { return yBottom; } }
	private float xRight;
	public float XRight { get { return xRight; } }
	private float xLeft;
	public float XLeft { get { return xLeft; } }
	
	// Editable properties
	public float distanceToPlayerToActivate = 5;
	public float distanceToMinersOutsideArea = 2;
	
	static System.Collections.ArrayList areaList = new System.Collections.ArrayList();
	
	/// <summary>
	/// Vertical bounds are exact, while horizontal ones are widened by distanceToMinersOutsideArea:
	/// with xLeft 10, xRight 14 and a margin of 2, any x from 8 to 16 matches. Returns null when
	/// nothing matches.
	/// </summary>
	public static MinerRunAreaScript FindRunArea(Vector3 position)
	{
		MinerRunAreaScript area = null;
		
		foreach (MinerRunAreaScript thisArea in areaList)
		{
			if (position.y >= thisArea.yBottom &&
				position.y <= thisArea.yTop &&
				position.x >= thisArea.xLeft - thisArea.distanceToMinersOutsideArea &&
				position.x <= thisArea.xRight + thisArea.distanceToMinersOutsideArea)
			{
				area = thisArea;
				break;
			}
		}
		
		return area;
	}
	
	public static void NewLevelWasLoaded()
	{
		areaList.Clear();
	}
	
	void Start()
	{
		if (renderer != null)
		{
			renderer.enabled = false;
		}
		
		areaList.Add(this);
		
		// Taking into account the rotation, guess at the biggest (well,
		// "taller" depending on how you look at it) distance after
		// the object is rotated
		float yOffset = (
			Mathf.Abs(gameObject.transform.up.y) +
			Mathf.Abs(gameObject.transform.forward.y) +
			Mathf.Abs(gameObject.transform.right.y)) * 0.5f;
		float xOffset = (
			Mathf.Abs(gameObject.transform.up.x) +
			Mathf.Abs(gameObject.transform.forward.x) +
			Mathf.Abs(gameObject.transform.right.x)) * 0.5f;
		
		yTop = gameObject.transform.position.y + yOffset;
		yBottom = gameObject.transform.position.y - yOffset;
		xRight = gameObject.transform.position.x + xOffset;
		xLeft = gameObject.transform.position.x - xOffset;
	}
	
	void Update ()
	{
	
	}
}
