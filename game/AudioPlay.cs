/*
 * Sets the AudioSource to the up or down piston clip and plays it when PistonUp or PistonDown is
 * called.
 */
using UnityEngine;

public class AudioPlay : MonoBehaviour
{
	public AudioClip pistonUp;
	public AudioClip pistonDown;

	// Use this for initialization
	void Start ()
	{
	}
	
	void PistonUp ()
	{
		audio.clip = pistonUp;
		audio.Play();
	}
	
	void PistonDown ()
	{
		audio.clip = pistonDown;
		audio.Play();
	}
}
