using UnityEngine;
 
public class PolyRotate : MonoBehaviour
{
    public float rotateXDegreesPerSecond;
    public float rotateYDegreesPerSecond;
    public float rotateZDegreesPerSecond;

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Rates are per second; multiplying by frame time keeps spin speed independent of frame
		// rate.
		transform.Rotate(rotateXDegreesPerSecond * Time.deltaTime, rotateYDegreesPerSecond * Time.deltaTime, rotateZDegreesPerSecond * Time.deltaTime);
	}
}
