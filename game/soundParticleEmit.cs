using UnityEngine;

public class soundParticleEmit : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		
	
		
	}
	
	// Update is called once per frame
	void Update () {
	
	// The clip plays only while not already playing, so continuous emission doesn't restart it
	// every frame.
	if (particleEmitter.emit && !audio.isPlaying )  { 
   
   audio.Play(); 
	}
}
}
