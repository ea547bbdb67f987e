using UnityEngine;

/// <summary>
/// Advances the legacy emitter on start so it appears already running instead of starting empty.
/// </summary>
public class ParticleEmitterPreSimulateScript : MonoBehaviour
{
	public float updateTimeSeconds;

	// Use this for initialization
	void Start()
	{
		// Pre-simulate the particle systems for this many seconds
		if (particleEmitter != null) {
			float timeLeftForSimulation = updateTimeSeconds;
			// Steps of at most 0.2 s; for example 0.5 s runs as 0.2, 0.2 and 0.1. Zero or a
			// negative time does nothing.
			while (timeLeftForSimulation > 0.0f) {
				if (timeLeftForSimulation > 0.2f) {
					particleEmitter.Simulate(0.2f);
					timeLeftForSimulation -= 0.2f;
				} else {
					particleEmitter.Simulate(timeLeftForSimulation);
					timeLeftForSimulation = 0.0f;
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update()
	{
	}
}
