using UnityEngine;
 
public class TranslateSeaObjects : MonoBehaviour 
{
	public float speedX = 0;
	public float speedY = 0;

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Vertical step is sin(time) times speedY per frame, not per second, so bobbing speed
		// depends on frame rate.
		transform.Translate(speedX * Time.deltaTime, Mathf.Sin(Time.time) * speedY, 0.0f);
	}
}
