/*
 * Keeps one menu object across scenes, with its visibility held in a static flag. Setting
 * MenuVisible shows or hides every renderer and GUI element under the menu and makes touches wait
 * for release. Escape toggles the flag at start-up or during a level, and each frame the flag is
 * copied to PlayerScript.PausedMenu.
 */
using UnityEngine;

public class MenuScript : MonoBehaviour {
	
	private static MenuScript theMenuScript = null;

	private static bool menuVisible;
	public static bool MenuVisible
	{
		get { return menuVisible; }
		set
		{
			// The work runs only on a real change, so repeated assignments do not restart the
			// touch release wait.
			if (value != menuVisible)
			{
				menuVisible = value;
				if (theMenuScript != null)
				{
					SetVisibilityRecursively(theMenuScript.gameObject, menuVisible);
					MainScript.TouchWaitForRelease();
		
					if (menuVisible)
					{
						PlayerScript.PausedMenu = menuVisible;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Only components are toggled, not the objects, so the buttons' Update keeps running, which is
	/// why each button checks MenuVisible itself.
	/// </summary>
	private static void SetVisibilityRecursively(GameObject obj, bool visible)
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
		
		for (int index = 0; index < obj.transform.childCount; ++index)
		{
			SetVisibilityRecursively(obj.transform.GetChild(index).gameObject, visible);
		}
	}
	
	// Prevent create copies of us when level is loaded
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
	
	void Start()
	{
		if (theMenuScript != null)
		{
			Debug.LogError("MEGA ERROR!!! MenuScript has been created twice!!!");
		}
		theMenuScript = this;
		// Brings a newly started menu into line with the static flag, which may already be set.
		SetVisibilityRecursively(gameObject, menuVisible);
	}	
	
	void Update ()
	{
		if (
			MainScript.CurrentMode == MainScript.Mode.Start ||
			(MainScript.CurrentMode == MainScript.Mode.Level &&		// And level
				MainScript.CurrentModeFrames > 0))					// It's been around for a frame
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				MenuVisible = !MenuVisible;
				if (MenuVisible)
				{
					CreditsScript.CreditsVisible = false;
					ObjectivesScript.ObjectivesVisible = false;
				}
			}
		}
		
		PlayerScript.PausedMenu = MenuVisible;
	}
}
