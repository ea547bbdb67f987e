/*
 * Swaps the AudioSource between its starting clip and otherMusic as the linked trigger turns on or
 * off, restarting playback on each change.
 */
using UnityEngine;

public class AudioSourceSwitchScript : MonoBehaviour
{
	public AudioClip otherMusic;
	public GameObject triggerOtherMusicWhenActive;
	private bool playingOther = false;
	private AudioClip originalMusic;
	
	void Start()
	{
		if(audio == null)
		{
			Debug.LogError("AudioSourceSwitchScript " + gameObject.name + " attached to a node which does not have an AudioSource on it!!!");
			return;
		}
		originalMusic = audio.clip;
	}
	
	void Update()
	{
		if(audio == null)
		{
			return;
		}
		bool musicShouldBePlaying = false;
		if(triggerOtherMusicWhenActive != null)
		{
			TriggerScript trigger = triggerOtherMusicWhenActive.GetComponent(typeof(TriggerScript)) as TriggerScript;
			if(trigger != null && trigger.triggerActivated)
			{
				musicShouldBePlaying = true;
			}
		}
		// Acts only on a change, so playback is not restarted every frame; a missing trigger or
		// TriggerScript counts as inactive.
		if(musicShouldBePlaying != playingOther)
		{
			playingOther = musicShouldBePlaying;
			if(musicShouldBePlaying)
			{
				audio.Stop();
				audio.clip = otherMusic;
				audio.Play();
			}
			else
			{
				audio.Stop();
				audio.clip = originalMusic;
				audio.Play();
			}
		}
	}
}
