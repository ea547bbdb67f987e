using UnityEngine;

public class faceCamera : MonoBehaviour {
 public Camera m_Camera;
void Awake()
{
    // This overwrites any camera set in the inspector and needs a camera tagged MainCamera at
    // Awake.
    m_Camera = Camera.main;
}
 void Update()
 {
     // Forward follows the camera's forward axis and up its up axis, so this tracks the camera's
     // rotation, not its position.
     transform.LookAt(transform.position + m_Camera.transform.rotation * Vector3.forward, m_Camera.transform.rotation * Vector3.up);
 }
}
