using UnityEngine;

public class GUIpulseTexture : MonoBehaviour
{
	public float speed = 2.0f;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		Color tempCol = guiTexture.color;
		// Alpha runs between 0 and speed, so a speed above 1 holds full opacity for part of each
		// cycle.
		tempCol.a = Mathf.PingPong(Time.time, speed);
		guiTexture.color = tempCol;
	}
}
