/*
 * Ties the player to this rigid body with a spring joint once the player stays within
 * distanceToAttach for countdown seconds, optionally only after a given TriggerScript has fired.
 * Until then gravity on this body can be held off, and a GUIText shows the remaining whole
 * seconds. Once attached, a child beam effect moves onto the player and is stretched and turned
 * each frame to span the gap. OnDestroy removes the beam wherever it is parented.
 */
using UnityEngine;

public class TetherScript : MonoBehaviour 
{
	private const float beamFudgeScale = 0.0023f;
	
	public GameObject tetherOnlyWhenThisTriggerActivated;
	public float distanceToAttach = 2;
	public float spring = 1;
	public float damper = 1;
	public float minDistance = 0;
	public float maxDistance = 0.07f;
	
	public float countdown = 5;
	/// <summary>
	/// Counts down from countdown while every tether condition holds and is reset on any frame
	/// where one fails, so the wait must be unbroken.
	/// </summary>
	private float timer = 0;
	public GameObject GuiTimer;
	public bool gravityOffUntilTethered = true;
	/// <summary>
	/// True only when Start turned gravity off, so tethering restores gravity only on a body that
	/// had it.
	/// </summary>
	private bool gravityTurnBackOn = false;
	
	public bool IsTetherActive
	{
		get
		{
			return tethered;
		}
	}
	
	/// <summary>
	/// Becomes true when the joint is added; nothing in this class sets it back.
	/// </summary>
	private bool tethered = false;
	
	private Transform beamEffect;
	private float beamOriginalXScale = 1;
	private float beamOriginalYScale = 1;
	private float beamOriginalZScale = 1;

	// Use this for initialization
	void Start () 
	{
		if (rigidbody == null)
		{
			Debug.LogError("TetherScript " + name + " is attached to a node which does not have a RigidBody!");
		}
		
		//Disable gravity on attached node
		if (gravityOffUntilTethered && rigidbody != null && rigidbody.useGravity)
		{
			rigidbody.useGravity = false;
			gravityTurnBackOn = true;
		}
		
		//Setup timer
		timer = countdown;
		if (GuiTimer != null && GuiTimer.guiText != null)
		{
			GuiTimer.guiText.enabled = false;
		}
		
		//Check effect
        beamEffect = gameObject.transform.Find("tractorBeamGreenPrefab");
		if (beamEffect != null)
		{
			// Hidden until tethering; its starting scale is kept as the base for stretching.
			beamEffect.gameObject.active = false;
			
			beamOriginalXScale = beamEffect.localScale.x;
			beamOriginalYScale = beamEffect.localScale.y;
			beamOriginalZScale = beamEffect.localScale.z;
		}
		else
		{
			Debug.LogError("TetherScript " + name + " could not find node tractorBeamGreenPrefab!");
		}
	}
	
	void OnDestroy()
	{
		if (beamEffect != null)
		{
			// By now the beam may be parented to the player, so it is detached and destroyed
			// explicitly rather than left behind on the player.
			beamEffect.parent = null;
			Destroy(beamEffect.gameObject);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (GuiTimer != null && GuiTimer.guiText != null)
		{
			// Hidden each frame and shown again only while a countdown is running.
			GuiTimer.guiText.enabled = false;
		}
		
		if (!tethered)
		{
			bool okayToTether = true;
			
			//May have to wait before tethering
			if (tetherOnlyWhenThisTriggerActivated != null)
			{
				TriggerScript triggerScript = tetherOnlyWhenThisTriggerActivated.GetComponent(typeof(TriggerScript)) as TriggerScript;
				// A trigger object without a TriggerScript does not block tethering.
				if (triggerScript != null && !triggerScript.triggerActivated)
				{
					okayToTether = false;
				}
			}
			
			if (okayToTether && PlayerScript.PlayerObject != null)
			{
				//Check if player is within range
				float distance = Vector3.Distance(transform.position, PlayerScript.PlayerObject.transform.position);
				// Uses full 3D distance, unlike the beam length below, which ignores z.
				if (distance > distanceToAttach)
				{
					okayToTether = false;
				}
			}
			else
			{
				// Without a player there is nothing within range to tether.
				okayToTether = false;
			}
			
			if (okayToTether)
			{
				//Countdown timer
				timer -= Time.deltaTime;
				if (timer <= 0)
				{
					timer = 0;
					
					//Attach tether
					SpringJoint springJoint = PlayerScript.PlayerObject.AddComponent(typeof(SpringJoint)) as SpringJoint;
					// The joint goes on the player and pulls toward this body, using the inspector
					// spring, damper and distance limits.
					if (springJoint != null)
					{
						springJoint.spring = spring;
						springJoint.damper = damper;
						springJoint.minDistance = minDistance;
						springJoint.maxDistance = maxDistance;
						springJoint.connectedBody = rigidbody;

						tethered = true;
						
						//Enable gravity on attached node
						if (gravityOffUntilTethered && gravityTurnBackOn && rigidbody != null)
						{
							rigidbody.useGravity = true;
							gravityTurnBackOn = false;
						}
					}
				}
				else
				{
					//Update timer display
					if (GuiTimer != null && GuiTimer.guiText != null)
					{
						GuiTimer.guiText.enabled = true;
						// CeilToInt rounds up, so 4.2 seconds left shows 5, and the display reads
						// 1 until the joint is added.
						GuiTimer.guiText.text = "" + Mathf.CeilToInt(timer);
					}
				}
			}
			else
			{
				//Reset timer
				timer = countdown;
			}
		}
		
		if (tethered)
		{
			//Should we show the beam effect
			if (beamEffect != null)
			{
				if (beamEffect.parent != PlayerScript.PlayerObject.transform)
				{
					// Parenting the beam to the player makes it follow the player between frames.
					beamEffect.parent = null;
					beamEffect.parent = PlayerScript.PlayerObject.transform;
					beamEffect.gameObject.active = true;
				}
				
				//Stretch to other object
				float xScale = 1.24f / PlayerScript.PlayerObject.transform.localScale.x;
				float yScale = 1.24f / PlayerScript.PlayerObject.transform.localScale.y;
				float zScale = 1.24f / PlayerScript.PlayerObject.transform.localScale.z;
				// Assigning to a Vector2 drops z, so length and direction are measured in the x-y
				// plane only.
				Vector2 dir = PlayerScript.PlayerObject.transform.position - transform.position;
				float height = dir.magnitude;
				if (height > 0)
				{
					dir = dir / height;
					beamEffect.position = new Vector3(PlayerScript.PlayerObject.transform.position.x, PlayerScript.PlayerObject.transform.position.y, beamEffect.position.z);
					// Turns the beam's down axis to point from the player toward this body, then
					// stretches its y scale in proportion to the gap over maxDistance. At a gap
					// equal to maxDistance, the y scale is the original times yScale times
					// beamFudgeScale.
					beamEffect.rotation = Quaternion.FromToRotation(new Vector3(0, -1, 0), new Vector3(-dir.x, -dir.y, 0));
					beamEffect.localScale = new Vector3(beamOriginalXScale * xScale, beamOriginalYScale * yScale * beamFudgeScale * height / maxDistance, beamOriginalZScale * zScale);
				}
			}

		}
		else
		{
			if (beamEffect != null)
			{
				//Move back from the player and hide
				if (beamEffect.parent != null && PlayerScript.PlayerObject != null && beamEffect.parent == PlayerScript.PlayerObject.transform)
				{
					// Puts the beam back under this object and hides it while not tethered.
					beamEffect.parent = null;
					beamEffect.parent = gameObject.transform;
					beamEffect.gameObject.active = false;
				}
			}
		}
	}
}
