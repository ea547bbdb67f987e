using UnityEngine;

public class ScaleObjects : MonoBehaviour {
	
	public float scaleX;
	public float scaleY;
	public float scaleZ;
	
	public float TimeBeforeScale;
	/// <summary>
	/// Accumulates elapsed time from the first Update.
	/// </summary>
	private float secs;

	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		secs += Time.deltaTime;
		
		if(secs > TimeBeforeScale)
		{
			// Growth stops once x scale is zero or below, so negative rates shrink to about zero
			// and stop; y and z are not checked.
			if(transform.localScale.x > 0)
			{
				// Rates are per second, added each frame after the delay.
				transform.localScale += new Vector3(scaleX * Time.deltaTime, scaleY * Time.deltaTime, scaleZ * Time.deltaTime);
			}
		}
	}
}
