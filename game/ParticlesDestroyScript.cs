using UnityEngine;

/// <summary>
/// Removes a finished particle effect, by default with its whole hierarchy.
/// </summary>
public class ParticlesDestroyScript : MonoBehaviour
{
	private ParticleSystem ps;

	public bool fromTopNode = true;

	// Use this for initialization
	void Start ()
	{
		ps = GetComponent("ParticleSystem") as ParticleSystem;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Nothing happens if there is no ParticleSystem on this object.
		if ((ps != null) && !ps.IsAlive()) {
			// Optionally Destroy parent so that all child particle emitters and renderers are cleaned up
			Transform trans = transform;
			if (fromTopNode) {
				// Climbs to the root so sibling emitters and renderers are destroyed with it.
				while ((trans != null) && (trans.parent != null)) {
					trans = trans.parent;
				}
			}
			Destroy(trans.gameObject);
		}
	}
}
