using UnityEngine;

public class WavesMove : MonoBehaviour {
	public float wavemovementX = 0.0f;
	public float wavemovementY = 0.0f;
	public float waveoscillationX = 1f;
	public float waveoscillationY = 1f;
	
	// Use this for initialization
	void Start () 
	{
	
	
	}
	// Update is called once per frame
	void Update ()
	{
	 	// The offset is added every frame, so travel depends on frame rate. With wavemovementX
	 	// 0.01 and oscillation 1 (a 6.28 s cycle), half a cycle moves about 1.2 units at 60 fps.
	 	transform.Translate(
		Mathf.Sin(Time.time*waveoscillationX)*wavemovementX,Mathf.Sin(Time.time*waveoscillationY)*wavemovementY,0.0f);
	}
}
