/*
 * Shows a scripted conversation as up to ten typed text blocks, with only one conversation running
 * at a time. Each instance waits for its trigger, joins a shared static queue and starts only when
 * it is at the head. Joining raises static counters that other code reads through
 * TalkIsActiveHideScoreEtc and TalkIsActivePauseGame, and leaving the queue lowers them again; a
 * talk leaves at its end, on kill-off, on briefing close or when it is destroyed. While running,
 * Update drives TypeText, which steps through blocks with NextBlock and types each one with
 * TypeBlock. NewLevelWasLoaded has to be called on a scene change, because the queue and counters
 * are static and outlive the instances.
 */
using System.Collections;
using UnityEngine;

public class GUICustomTalkScript : MonoBehaviour
{
	/// <summary>
	/// When true, this talk counts toward TalkIsActiveHideScoreEtc from the moment it joins the
	/// queue until it leaves it, not only while it is on screen.
	/// </summary>
	public bool hideScoreEtcWhileVisible = true;
	public GameObject triggerOn = null;
	public bool pauseGameWhileVisible = false;
	/// <summary>
	/// When true, a later talk whose ifTriggerActiveThenKillOffPrevious trigger is active can end
	/// this one while this one sits ahead of it in the queue.
	/// </summary>
	public bool canBeKilledOff = true;
	/// <summary>
	/// When this object's TriggerScript is activated, this talk flags every kill-able talk ahead of
	/// it in the queue; a null object or one without a TriggerScript turns the check off.
	/// </summary>
	public GameObject ifTriggerActiveThenKillOffPrevious = null;
	/// <summary>
	/// Number of queued talks that have hideScoreEtcWhileVisible set. Each talk adds one when it
	/// enters talkQueue and removes one when it leaves, so this must stay paired with the queue
	/// changes.
	/// </summary>
	private static int activeCountHideScoreEtc = 0;
	private static int activeCountPauseGame = 0;
	/// <summary>
	/// Talks in the order their triggers fired. Only index 0 is shown and typed; when it is
	/// removed, the next talk becomes index 0 and starts on its own next Update.
	/// </summary>
	private static ArrayList talkQueue = new ArrayList();
	/// <summary>
	/// Real-time seconds to wait after each non-space character; it is used only when sound is set.
	/// </summary>
	public float letterPause = 0.04f;
	/// <summary>
	/// Set by a later talk's kill-off. It takes effect only once this talk has started, and ends
	/// the talk after one more typing step.
	/// </summary>
	private bool killOffNow = false;
	private bool talkStarted = false;
	private bool talkEnded = false;
	/// <summary>
	/// Becomes true when the talk finishes, is killed off or is closed by the briefing, and never
	/// goes back to false.
	/// </summary>
	public bool TalkEnded
	{
		get
		{
			return talkEnded;
		}
	}
	/// <summary>
	/// When the final block has been passed, this object's Animation is set to play automatically
	/// and started, once.
	/// </summary>
	public GameObject briefingAnimationPlayWhenTalkEnded = null;
	private bool cleanupDone = false;
	public AudioClip sound;
	/// <summary>
	/// Block 1 of ten: a speaker name, a first text line plus up to five extra lines, and a
	/// real-time delay after typing. Blocks 2 to 10 repeat this layout and add a clear flag, while
	/// block 1 always clears. A positive delay on its own keeps an otherwise empty block in the
	/// sequence.
	/// </summary>
	public string name1 = "";
	public string text1 = "";
	public string text1Line2 = "";
	public string text1Line3 = "";
	public string text1Line4 = "";
	public string text1Line5 = "";
	public string text1Line6 = "";
	public float delay1 = 0.5f;
	public string name2 = "";
	public string text2 = "";
	public string text2Line2 = "";
	public string text2Line3 = "";
	public string text2Line4 = "";
	public string text2Line5 = "";
	public string text2Line6 = "";
	public float delay2 = 0.5f;
	/// <summary>
	/// When false, block 2 is appended to the text already shown instead of replacing it, and its
	/// name is not written.
	/// </summary>
	public bool clear2 = true;
	public string name3 = "";
	public string text3 = "";
	public string text3Line2 = "";
	public string text3Line3 = "";
	public string text3Line4 = "";
	public string text3Line5 = "";
	public string text3Line6 = "";
	public float delay3 = 0.5f;
	public bool clear3 = true;
	public string name4 = "";
	public string text4 = "";
	public string text4Line2 = "";
	public string text4Line3 = "";
	public string text4Line4 = "";
	public string text4Line5 = "";
	public string text4Line6 = "";
	public float delay4 = 0.5f;
	public bool clear4 = true;
	public string name5 = "";
	public string text5 = "";
	public string text5Line2 = "";
	public string text5Line3 = "";
	public string text5Line4 = "";
	public string text5Line5 = "";
	public string text5Line6 = "";
	public float delay5 = 0.5f;
	public bool clear5 = true;
	public string name6 = "";
	public string text6 = "";
	public string text6Line2 = "";
	public string text6Line3 = "";
	public string text6Line4 = "";
	public string text6Line5 = "";
	public string text6Line6 = "";
	public float delay6 = 0.5f;
	public bool clear6 = true;
	public string name7 = "";
	public string text7 = "";
	public string text7Line2 = "";
	public string text7Line3 = "";
	public string text7Line4 = "";
	public string text7Line5 = "";
	public string text7Line6 = "";
	public float delay7 = 0.5f;
	public bool clear7 = true;
	public string name8 = "";
	public string text8 = "";
	public string text8Line2 = "";
	public string text8Line3 = "";
	public string text8Line4 = "";
	public string text8Line5 = "";
	public string text8Line6 = "";
	public float delay8 = 0.5f;
	public bool clear8 = true;
	public string name9 = "";
	public string text9 = "";
	public string text9Line2 = "";
	public string text9Line3 = "";
	public string text9Line4 = "";
	public string text9Line5 = "";
	public string text9Line6 = "";
	public float delay9 = 0.5f;
	public bool clear9 = true;
	public string name10 = "";
	public string text10 = "";
	public string text10Line2 = "";
	public string text10Line3 = "";
	public string text10Line4 = "";
	public string text10Line5 = "";
	public string text10Line6 = "";
	public float delay10 = 0.5f;
	public bool clear10 = true;
	/// <summary>
	/// Working copy of the block being typed, filled in by SetupBlock.
	/// </summary>
	private string blockName = "";
	private string blockText = "";
	private float blockDelay = 0;
	private bool blockClear = true;
	/// <summary>
	/// Holds 0 before the first block, 1 to 10 while a block is being typed, and 11 once every
	/// block is done.
	/// </summary>
	private int currentBlock = 0;
	private bool currentSetup = false;
	/// <summary>
	/// Index of the next character of blockText to append.
	/// </summary>
	private int currentChar = 0;
	/// <summary>
	/// Set once the current block's clear step has run, so a block clears only on its first
	/// TypeBlock call.
	/// </summary>
	private bool currentClear = false;
	/// <summary>
	/// Set once the post-block delay has been scheduled, so the pass after the wait moves on to the
	/// next block.
	/// </summary>
	private bool currentDelay = false;
	/// <summary>
	/// TypeBlock does nothing while Time.realtimeSinceStartup is below this value. Real time keeps
	/// typing going even when the time scale is zero.
	/// </summary>
	private float currentWaitTime;
	/// <summary>
	/// True while the talk is hidden because a menu, credits or objectives screen is up.
	/// </summary>
	private bool hiddenForMenu = false;
	/// <summary>
	/// While this is true, no new talk starts, and every queued or running talk ends on its next
	/// Update.
	/// </summary>
	private static bool briefingCloseAllTalkScriptsWhenEnded = false;
	public static bool TalkIsActiveHideScoreEtc
	{
		get
		{
			return activeCountHideScoreEtc > 0;
		}
	}
	public static bool TalkIsActivePauseGame
	{
		get
		{
			return activeCountPauseGame > 0;
		}
	}
	public static bool BriefingCloseAllTalkScriptsWhenEnded
	{
		get
		{
			return briefingCloseAllTalkScriptsWhenEnded;
		}
		set
		{
			briefingCloseAllTalkScriptsWhenEnded = value;
		}
	}
	/// <summary>
	/// Clears the queue, both counters and the briefing flag shared by all instances, which would
	/// otherwise carry over between scenes.
	/// </summary>
	public static void NewLevelWasLoaded()
	{
		talkQueue.Clear();
		activeCountHideScoreEtc = 0;
		activeCountPauseGame = 0;
		briefingCloseAllTalkScriptsWhenEnded = false;
	}
	void Start ()
	{
		// Hides the whole root hierarchy, so nothing shows before the talk starts.
		MakeVisible(false);
	}
	void OnDestroy()
	{
		if(talkStarted && !cleanupDone)
		{
			cleanupDone = true;
		}
		// Only a talk still in the queue gives back its counter increments, so a talk already
		// cleaned up in Update is not subtracted twice.
		if (talkQueue.Contains(this))
		{
			talkQueue.Remove(this);
			if (hideScoreEtcWhileVisible)
			{
				activeCountHideScoreEtc--;
			}
			if (pauseGameWhileVisible)
			{
				activeCountPauseGame--;
			}
		}
	}
	/// <summary>
	/// Advances currentBlock to the next block that has a name, text or positive delay, resets the
	/// per-block progress, and loads that block through SetupBlock. For example, with only blocks 1
	/// and 4 filled, a call made from block 1 passes over 2 and 3 and stops at 4. Past block 10,
	/// the default case returns with currentBlock at 11, which TypeText treats as the end.
	/// </summary>
	private void NextBlock ()
	{
		while (true)
		{
			currentBlock ++;
			currentSetup = false;
			currentClear = false;
			currentChar = 0;
			currentDelay = false;
			
			switch (currentBlock)
			{
				case 1:
					if (!string.IsNullOrEmpty(name1) || !string.IsNullOrEmpty(text1) || delay1 > 0)
					{
						// Block 1 passes true, so the first block always starts from cleared text.
						SetupBlock (true, name1, text1, text1Line2, text1Line3, text1Line4, text1Line5, text1Line6, delay1); 
						return;
					}
					break;
				case 2:
					if (!string.IsNullOrEmpty(name2) || !string.IsNullOrEmpty(text2) || delay2 > 0)
					{
						SetupBlock (clear2, name2, text2, text2Line2, text2Line3, text2Line4, text2Line5, text2Line6, delay2); 
						return;
					}
					break;
				case 3:
					if (!string.IsNullOrEmpty(name3) || !string.IsNullOrEmpty(text3) || delay3 > 0)
					{
						SetupBlock (clear3, name3, text3, text3Line2, text3Line3, text3Line4, text3Line5, text3Line6, delay3); 
						return;
					}
					break;
				case 4:
					if (!string.IsNullOrEmpty(name4) || !string.IsNullOrEmpty(text4) || delay4 > 0)
					{
						SetupBlock (clear4, name4, text4, text4Line2, text4Line3, text4Line4, text4Line5, text4Line6, delay4); 
						return;
					}
					break;
				case 5:
					if (!string.IsNullOrEmpty(name5) || !string.IsNullOrEmpty(text5) || delay5 > 0)
					{
						SetupBlock (clear5, name5, text5, text5Line2, text5Line3, text5Line4, text5Line5, text5Line6, delay5); 
						return;
					}
					break;
				case 6:
					if (!string.IsNullOrEmpty(name6) || !string.IsNullOrEmpty(text6) || delay6 > 0)
					{
						SetupBlock (clear6, name6, text6, text6Line2, text6Line3, text6Line4, text6Line5, text6Line6, delay6); 
						return;
					}
					break;
				case 7:
					if (!string.IsNullOrEmpty(name7) || !string.IsNullOrEmpty(text7) || delay7 > 0)
					{
						SetupBlock (clear7, name7, text7, text7Line2, text7Line3, text7Line4, text7Line5, text7Line6, delay7); 
						return;
					}
					break;
				case 8:
					if (!string.IsNullOrEmpty(name8) || !string.IsNullOrEmpty(text8) || delay8 > 0)
					{
						SetupBlock (clear8, name8, text8, text8Line2, text8Line3, text8Line4, text8Line5, text8Line6, delay8); 
						return;
					}
					break;
				case 9:
					if (!string.IsNullOrEmpty(name9) || !string.IsNullOrEmpty(text9) || delay9 > 0)
					{
						SetupBlock (clear9, name9, text9, text9Line2, text9Line3, text9Line4, text9Line5, text9Line6, delay9); 
						return;
					}
					break;
				case 10:
					if (!string.IsNullOrEmpty(name10) || !string.IsNullOrEmpty(text10) || delay10 > 0)
					{
						SetupBlock (clear10, name10, text10, text10Line2, text10Line3, text10Line4, text10Line5, text10Line6, delay10); 
						return;
					}
					break;
				default:
					return;
			}
		} 
	}

	private void SetupBlock (bool clear, string name, string text, string textLine2, string textLine3, string textLine4, string textLine5, string textLine6, float delay)
	{
		if (!currentSetup)
		{
			currentSetup = true;
			blockClear = clear;
			blockName = name;
			blockText = text;
			
			if (!string.IsNullOrEmpty(textLine2))
			{
				blockText += "\n\n" + textLine2;
			}
			if (!string.IsNullOrEmpty(textLine3))
			{
				blockText += "\n\n" + textLine3;
			}
			if (!string.IsNullOrEmpty(textLine4))
			{
				blockText += "\n\n" + textLine4;
			}
			if (!string.IsNullOrEmpty(textLine5))
			{
				blockText += "\n\n" + textLine5;
			}
			if (!string.IsNullOrEmpty(textLine6))
			{
				blockText += "\n\n" + textLine6;
			}
			
			blockDelay = delay;
		}
	}

	/// <summary>
	/// Called every frame for the current block and returns early while waiting, so one block spans
	/// many frames.
	/// </summary>
	private void TypeBlock ()
	{
		if (Time.realtimeSinceStartup < currentWaitTime)
			return;

		if (!currentClear)
		{
			currentClear = true;

			// With clear off, the new block follows whatever earlier blocks left on screen, and
			// its name is not written.
			if (blockClear)
			{
				guiText.text = string.Empty;
				
				if (!string.IsNullOrEmpty(blockName))
				{
					// The name is written directly in front of the first character of the text,
					// with no separator added here.
					guiText.text += blockName;
				}
			}
		}
		
		// Without a sound, the whole block is appended in one call. With a sound, each non-space
		// character plays it and then pauses for letterPause, while spaces are added without a
		// pause. For example, "Hi you" at 0.04 gives five pauses, about 0.2 seconds.
		while (currentChar < blockText.Length)
		{
			char c = blockText [currentChar];
			guiText.text += c;
			currentChar ++;
			
			if (sound != null && c != ' ')
			{
				audio.PlayOneShot(sound);
				currentWaitTime = Time.realtimeSinceStartup + letterPause;
				return;
			}
		};
		
		// The delay is armed once. The later call that finds it armed and the wait over moves on,
		// and a delay of zero or less moves on at once.
		if (!currentDelay)
		{
			currentDelay = true;
			if (blockDelay > 0)
			{
				currentWaitTime = Time.realtimeSinceStartup + blockDelay;
				return;
			}
		}
		
		// Loads the next block; its typing begins on the next TypeBlock call.
		NextBlock();
	}
	
	/// <summary>
	/// Moves block 0 to the first block, types, and marks the talk ended once currentBlock passes
	/// 10. If every block is empty, the talk ends on the first call.
	/// </summary>
	private void TypeText ()
	{
		if (currentBlock == 0)
		{
			NextBlock();
		}

		if (currentBlock >= 1 && currentBlock <= 10)
		{
			TypeBlock();
		}

		if (currentBlock > 10)
		{
			if (!talkEnded)
			{	
				talkEnded = true;
				if (briefingAnimationPlayWhenTalkEnded != null && briefingAnimationPlayWhenTalkEnded.animation != null)
				{
					briefingAnimationPlayWhenTalkEnded.animation.playAutomatically = true;
					briefingAnimationPlayWhenTalkEnded.animation.Play();
				}
			}
		}
	}
		
	void Update ()
	{
		// While any of these screens is up, the talk is hidden once and does not start, type or
		// end; it shows again when they close.
		if (MenuScript.MenuVisible || CreditsScript.CreditsVisible || ObjectivesScript.ObjectivesVisible)
		{
			if (talkStarted && !talkEnded && !hiddenForMenu)
			{
				hiddenForMenu = true;
				MakeVisible(false);
			}
		}
		else
		{
			// A talk that has not started checks its trigger every frame. A null triggerOn, or one
			// without a TriggerScript, counts as activated.
			if (!talkStarted && !briefingCloseAllTalkScriptsWhenEnded)
			{
				bool triggerActivated = true;
				if (triggerOn != null)
				{
					TriggerScript triggerOnTriggerScript = triggerOn.GetComponent(typeof(TriggerScript)) as TriggerScript;
					if (triggerOnTriggerScript != null && triggerOnTriggerScript.triggerActivated == false)
					{
						triggerActivated = false;
					}
				}
				
				if (triggerActivated)
				{
					// Runs every frame until this talk starts. The loop stops at this talk, and if
					// this talk is not yet queued it flags every kill-able talk in the queue.
					if (ifTriggerActiveThenKillOffPrevious != null)
					{
						TriggerScript killOffTriggerScript = ifTriggerActiveThenKillOffPrevious.GetComponent(typeof(TriggerScript)) as TriggerScript;
						if (killOffTriggerScript != null && killOffTriggerScript.triggerActivated == true)
						{
							foreach (GUICustomTalkScript queuedTalk in talkQueue)
							{
								if (queuedTalk == this)
								{
									break;
								}
								else
								{
									if (queuedTalk.canBeKilledOff)
									{
										queuedTalk.killOffNow = true;
									}
								}
							}
						}
					}
			
					// The talk joins the queue once. The counters rise here and fall only where
					// the talk is removed.
					if (!talkQueue.Contains(this))
					{
						talkQueue.Add(this);
						if (hideScoreEtcWhileVisible)
						{
							activeCountHideScoreEtc++;
						}
						if (pauseGameWhileVisible)
						{
							activeCountPauseGame++;
						}
					}
					
					// Only the head of the queue is shown and started; later talks re-check this
					// on each Update.
					if (talkQueue[0] == this)
					{
						MakeVisible(true);
						talkStarted = true;
					}
				}
			}
			
			if (talkStarted && !talkEnded)
			{
				// Shows the talk again after a menu, credits or objectives screen has hidden it.
				if (hiddenForMenu)
				{
					hiddenForMenu = false;
					MakeVisible(true);
				}
				TypeText();
				if (briefingCloseAllTalkScriptsWhenEnded)
				{
					talkEnded = true;
				}
				if (killOffNow)
				{
					talkEnded = true;
				}
			}
			
			// A talk still waiting in the queue when the briefing closes ends without starting,
			// so it gives back its counter increments.
			if (briefingCloseAllTalkScriptsWhenEnded && talkQueue.Contains(this))
			{
				talkEnded = true;
			}
			
			// Cleanup runs once: it hides the talk, leaves the queue and gives back the counters,
			// which lets the next queued talk become the head.
			if (talkEnded && !cleanupDone)
			{
				cleanupDone = true;
				MakeVisible(false);
				if (talkQueue.Contains(this))
				{
					talkQueue.Remove(this);
					if (hideScoreEtcWhileVisible)
					{
						activeCountHideScoreEtc--;
					}
					if (pauseGameWhileVisible)
					{
						activeCountPauseGame--;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Enables or disables every Renderer, GUIText and GUITexture on obj and on all its
	/// descendants, depth first.
	/// </summary>
	private static void SetVisibilityRecursively (GameObject obj, bool visible)
	{
		if (obj.renderer != null)
		{
			obj.renderer.enabled = visible;
		}
		if (obj.guiText != null)
		{
			obj.guiText.enabled = visible;
		}
		if (obj.guiTexture != null)
		{
			obj.guiTexture.enabled = visible;
		}
		
		for (int i = 0; i < obj.transform.childCount; i ++)
		{
			SetVisibilityRecursively(obj.transform.GetChild(i).gameObject, visible);
		}
	}
	/// <summary>
	/// Works on transform.root, so everything under the top-level object holding this script is
	/// shown or hidden, not only this object.
	/// </summary>
	private void MakeVisible (bool doShow)
	{
		Transform rootObject = transform.root;
		SetVisibilityRecursively (rootObject.gameObject, doShow);
	}
}
