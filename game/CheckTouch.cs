/*
 * Keeps fixed-size static touch buffers and reports their counts through static accessors; the
 * component itself only registers one scene instance in Start, and its Update and OnGUI do
 * nothing.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Runtime.InteropServices;


/// <summary>
/// Sequential layout with Pack = 1 keeps the four ints in declared order with no padding, as
/// interop marshalling of a native struct needs.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public class TouchData
{
public int m_x;         // We are using two separate ints to get aound
public int m_y;         // problems with using the external struct Vector2
public int m_ID;
public int m_Time;
}



public class CheckTouch : MonoBehaviour
{
private const int maxTouches = 20;
private const int maxEnded = 20;
private static int numTouch = 0;
	
public struct LocalData
{
public bool hasData;
public bool isNew;
public int x;
public int y;
public int id;
public int time;
}
private static LocalData[] localData = new LocalData[maxTouches];

private static int numEnded = 0;
private static LocalData[] localEnded = new LocalData[maxEnded];
	

void Start()
{
// A second instance logs an error but still replaces the stored reference.
if(theCheckTouchScript != null)
	{
	Debug.LogError("MEGA ERROR!!! CheckTouch script has been created twice!!!");
	}
theCheckTouchScript = this;
}


void Update()
{

}

void OnGUI()
{
}

public static int TouchCount()
{
return(numTouch);
}

public static int EndedCount()
{
return(numEnded);
}

private static CheckTouch theCheckTouchScript = null;
}
