/*
 * Shows a fraction as a ring of 48 GUITexture segments found by name anywhere under this object.
 * Subclasses set fraction and then call Update, which enables a leading run of segments only when
 * the value has changed.
 */
using UnityEngine;

public class GUIRingPercent : MonoBehaviour
{
	public float				fraction = 1.0f;
	/// <summary>
	/// Starts at -1, so the first Update with any fraction from 0 to 1 applies.
	/// </summary>
	private float				lastFraction = -1.0f;
	
	private const int			numSegments = 48;
	
	private static string [] names = { "UIseg1", "UIseg2", "UIseg3", "UIseg4", "UIseg5", "UIseg6", "UIseg7", "UIseg8", "UIseg9", "UIseg10", "UIseg11", "UIseg12", "UIseg13", "UIseg14", "UIseg15", "UIseg16", "UIseg17", "UIseg18", "UIseg19", "UIseg20", "UIseg21", "UIseg22", "UIseg23", "UIseg24", "UIseg25", "UIseg26", "UIseg27", "UIseg28", "UIseg29", "UIseg30", "UIseg31", "UIseg32", "UIseg33", "UIseg34", "UIseg35", "UIseg36", "UIseg37", "UIseg38", "UIseg39", "UIseg40", "UIseg41", "UIseg42", "UIseg43", "UIseg44", "UIseg45", "UIseg46", "UIseg47", "UIseg48"};
	private GUITexture [] segments = new GUITexture[numSegments];
	
	/// <summary>
	/// Checks direct children first, then searches each child's subtree in order and returns the
	/// first match.
	/// </summary>
	private static Transform RecursivelyFind(Transform t, string name)
	{
		Transform result = t.Find(name);
		for (int cntChildren = 0; result == null && cntChildren < t.childCount; cntChildren ++)
		{
			result = RecursivelyFind(t.GetChild(cntChildren), name);
		}
		return result;
	}

	protected void Start()
	{
		for (int cntSegment = 0; cntSegment < numSegments; cntSegment ++)
		{
			Transform transformFound = RecursivelyFind(transform, names[cntSegment]);
			// A missing segment stays null and is skipped in Update.
			if (transformFound != null)
			{
				GUITexture segment = transformFound.GetComponent(typeof(GUITexture)) as GUITexture;
				if (segment != null)
				{
					segments[cntSegment] = segment;
				}
			}
		}
	}
	
	protected void Update()
	{
		if (fraction == lastFraction)
		{
			return;
		}
		lastFraction = fraction;
		
		// Multiplying by 49 lets a full fraction light all 48 segments: 1.0 gives 49, 0.5 gives
		// 24, and anything below 1/49 lights none.
		int numToEnable = (int)(fraction * (numSegments + 1));
		for (int cntSegment = 0; cntSegment < numSegments; cntSegment ++)
		{
			if (segments[cntSegment] != null)
			{
				segments[cntSegment].enabled = (cntSegment < numToEnable);
			}
		}
	}
}
