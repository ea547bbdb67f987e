/*
 * xUnit checks of the game's screens and their flow between modes: planet and level select, the
 * scrolling layer, resolution scaling, level end, the complete, game over and failed screens, and
 * the menu with its credits and objectives panels. Tests move MainScript through its modes with
 * StartGame, PlayLevel and EndLevel, build GUI elements in code, press them through touches, and
 * assert on static flags, CurrentMode and the scenes the host recorded as loaded. From StartGame,
 * two EndLevel calls reach planet select and a third reaches level select.
 */
using UnityEngine;
using Xunit;

public class ScreenTests : GameTest
{
	private static void ToLevelSelect()
	{
		StartGame();
		EndLevel();
		EndLevel();
		EndLevel();
		Assert.Equal(MainScript.Mode.LevelSelect, MainScript.CurrentMode);
	}

	/// <summary>
	/// The scene names are built from the level, so Tutorial1 loads "BriefingTutorial1",
	/// "ObjectivesTutorial1" and "LevelTutorial1".
	/// </summary>
	private static LevelSelectScript LevelButton(MainScript.Levels level, float x)
	{
		LevelSelectScript button = Button<LevelSelectScript>("Level " + level, x, 100f, 80f, 80f);
		button.level = level;
		button.briefingToLoad = "Briefing" + level;
		button.objectivesToLoad = "Objectives" + level;
		button.levelToLoad = "Level" + level;
		return button;
	}

	[Fact]
	public void J4_ReleaseOnAnUnlockedLevelQueuesItAndEndsLevelSelect()
	{
		ToLevelSelect();
		LevelSelectScript open = LevelButton(MainScript.Levels.Tutorial1, 100f);
		LevelSelectScript locked = LevelButton(MainScript.Levels.Tutorial2, 300f);
		Frames(1);
		// Tutorial2 is not unlocked yet, so its button is drawn grey and tapping it leaves level
		// select open.
		Assert.Equal(Color.grey.r, locked.guiTexture.color.r);

		Tap(CentreOf(locked));
		Frames(1);
		Assert.Equal(MainScript.Mode.LevelSelect, MainScript.CurrentMode);

		// Only the release queues the level. On the next frame the mode moves to the briefing, and
		// that briefing is the last scene loaded.
		Touch(CentreOf(open), TouchPhase.Began);
		Assert.Equal(string.Empty, MainScript.LevelToLoad);
		Touch(CentreOf(open), TouchPhase.Ended);
		Assert.Equal("LevelTutorial1", MainScript.LevelToLoad);
		Frames(1);
		Assert.Equal(MainScript.Mode.LevelBriefing, MainScript.CurrentMode);
		Assert.Equal("BriefingTutorial1", Host.LoadedLevels[Host.LoadedLevels.Count - 1]);
	}

	[Fact]
	public void J4_PlanetButtonsScoreLabelsAndNoPressWhileScrolling()
	{
		ToLevelSelect();
		// 400 on AlienInvaders and 250 on TurretTwist. The Snow planet label is expected to show
		// 650, their sum.
		MainScript.LevelCompleted(MainScript.Levels.AlienInvaders, 400);
		MainScript.LevelCompleted(MainScript.Levels.TurretTwist, 250);
		LevelSelectScript button = LevelButton(MainScript.Levels.Tutorial1, 100f);
		GUIText levelScore = Make("Level score").AddComponent<GUIText>();
		levelScore.gameObject.AddComponent<LevelScoreScript>().level = MainScript.Levels.AlienInvaders;
		GUIText planetScore = Make("Planet score").AddComponent<GUIText>();
		planetScore.gameObject.AddComponent<PlanetScoreScript>().planet = MainScript.Planets.Snow;
		GUICameraScrollGlobal scroll = Make<GUICameraScrollGlobal>("Scroll");
		scroll.leftPixels = 1000;
		scroll.rightPixels = 1000;
		Frames(1);
		Assert.Equal("400", levelScore.text);
		Assert.Equal("650", planetScore.text);

		// A drag that ends on the button scrolls and does not press it.
		Vector2 centre = CentreOf(button);
		// The finger starts 30 px right of the button's centre and moves 40 px left. That marks a
		// scroll, so the release over the button does not press it.
		Touch(new Vector2(centre.x + 30f, centre.y), TouchPhase.Began);
		Touch(new Vector2(centre.x - 10f, centre.y), TouchPhase.Moved);
		Assert.True(GUICameraScrollGlobal.StillScrolling);
		Touch(new Vector2(centre.x - 10f, centre.y), TouchPhase.Ended);
		Frames(1);
		Assert.Equal(string.Empty, MainScript.LevelToLoad);
		Assert.Equal(MainScript.Mode.LevelSelect, MainScript.CurrentMode);
	}

	[Fact]
	public void J4_ALockedPlanetIsGreyAndAnOpenOneEndsPlanetSelect()
	{
		StartGame();
		EndLevel();
		EndLevel();
		PlanetSelectScript lava = Button<PlanetSelectScript>("Lava", 600f, 600f, 50f, 50f);
		lava.planet = MainScript.Planets.Lava;
		PlanetSelectScript snow = Button<PlanetSelectScript>("Snow", 800f, 600f, 50f, 50f);
		snow.planet = MainScript.Planets.Snow;
		Frames(1);
		// Lava is not open yet. It is drawn grey, and tapping it leaves the mode at planet select.
		Tap(CentreOf(lava));
		Assert.Equal(Color.grey.g, lava.guiTexture.color.g);
		Assert.Equal(MainScript.Mode.PlanetSelect, MainScript.CurrentMode);
		Frames(1);
		Tap(CentreOf(snow));
		Assert.Equal(MainScript.Mode.LevelSelect, MainScript.CurrentMode);
	}

	[Fact]
	public void J4_LevelSelectStoryTextScrollsLeft()
	{
		GUIText story = Make("Story").AddComponent<GUIText>();
		story.transform.position = new Vector3(1f, 0.1f, 0f);
		story.gameObject.AddComponent<GUIlevelSelectText>();
		Frames(10);
		Assert.StartsWith("Welcome Gravity Hero", story.text);
		// Over those ten frames the story text is expected to move 0.009 to the left.
		Assert.Equal(1f - 0.009f, story.transform.position.x, 4);
	}

	private static GUICameraScrollScript ScrollItem(string name, float centreX, GUICameraScrollScript.ScaleType type)
	{
		// A 100 px square centred on its transform. Its x is given in pixels of the 1280 wide
		// layout.
		GUICameraScrollScript item = Button<GUICameraScrollScript>(name, -50f, -50f, 100f, 100f);
		item.transform.position = new Vector3(centreX / 1280f, 0.5f, 0f);
		item.scaleType = type;
		return item;
	}

	[Fact]
	public void J5_DragMovesTheScrollAndReleaseCoastsOnToTheNextFocusItem()
	{
		GUICameraScrollGlobal scroll = Make<GUICameraScrollGlobal>("Scroll");
		scroll.leftPixels = 1000;
		scroll.rightPixels = 1000;
		GUICameraScrollScript first = ScrollItem("First", 640f, GUICameraScrollScript.ScaleType.focus);
		GUICameraScrollScript second = ScrollItem("Second", 1040f, GUICameraScrollScript.ScaleType.focus);
		Frames(1);

		// At double the 1280 by 800 size, a 200 px drag counts as -100 in layout pixels, and a
		// Stationary touch adds nothing.
		Host.ScreenSize(2560, 1600);
		Touch(new Vector2(1400f, 800f), TouchPhase.Began);
		Touch(new Vector2(1200f, 800f), TouchPhase.Moved);
		Assert.Equal(-100f, GUICameraScrollGlobal.TotalX, 3);
		Touch(new Vector2(1200f, 800f), TouchPhase.Stationary);
		Assert.Equal(-100f, GUICameraScrollGlobal.TotalX, 3);
		// After release the scroll coasts to -400, bringing the second item from 1040 to 640, the
		// centre. CurrentX reads 1280 because it is in pixels of the 2560 wide screen.
		Touch(new Vector2(1200f, 800f), TouchPhase.Ended);
		Frames(30);
		Assert.Equal(-400f, GUICameraScrollGlobal.TotalX, 3);
		Assert.Equal(1280f, second.CurrentX, 3);
		Assert.False(GUICameraScrollGlobal.StillScrolling);
		Assert.Equal(2, GUICameraScrollScript.FocusList.Count);
		Assert.NotNull(first);
	}

	[Fact]
	public void J5_ScrollIsClampedAndItemsScaleAndFadeWithDistance()
	{
		GUICameraScrollGlobal scroll = Make<GUICameraScrollGlobal>("Scroll");
		scroll.rightPixels = 50;
		// The near item is 100 px off centre and gets values midway: width 125 and alpha 0.75. The
		// far item, 400 px off, gets the side values 100 and 0.5. This is consistent with a linear
		// fade over the 200 px centre width.
		scroll.screenCentreWidthPixels = 200;
		scroll.screenCentreScale = 1.5f;
		scroll.screenSideAlpha = 0.5f;
		GUICameraScrollScript near = ScrollItem("Near", 740f, GUICameraScrollScript.ScaleType.planet);
		GUICameraScrollScript far = ScrollItem("Far", 1040f, GUICameraScrollScript.ScaleType.planet);
		Frames(1);
		Assert.Equal(125f, near.guiTexture.pixelInset.width, 3);
		Assert.Equal(0.75f, near.guiTexture.color.a, 3);
		Assert.Equal(100f, far.guiTexture.pixelInset.width, 3);
		Assert.Equal(0.5f, far.guiTexture.color.a, 3);

		// A 200 px drag to the right is held at the 50 px right limit.
		Touch(new Vector2(100f, 400f), TouchPhase.Began);
		Touch(new Vector2(300f, 400f), TouchPhase.Moved);
		Assert.Equal(50f, GUICameraScrollGlobal.TotalX, 3);
	}

	[Fact]
	public void J5_ALevelLoadResetsTheScrollAndLevelSelectGetsItsOwnBack()
	{
		ToLevelSelect();
		GUICameraScrollGlobal scroll = Make<GUICameraScrollGlobal>("Scroll");
		scroll.leftPixels = 1000;
		// Both objects are kept across scene loads, so the same objects can show the reset and
		// then the restore.
		Object.DontDestroyOnLoad(scroll);
		GUICameraScrollScript item = ScrollItem("Overlay item", 640f, GUICameraScrollScript.ScaleType.focus);
		Object.DontDestroyOnLoad(item);
		Frames(1);
		Assert.Single(GUICameraScrollScript.FocusList);
		// Entering a level clears TotalX and the focus list. Back in level select two frames
		// later, the earlier -300 is restored.
		GUICameraScrollGlobal.TotalX = -300f;
		MainScript.LevelToLoad = "Level1";
		EndLevel();
		Assert.Equal(MainScript.Mode.Level, MainScript.CurrentMode);
		Assert.Equal(0f, GUICameraScrollGlobal.TotalX);
		Assert.Empty(GUICameraScrollScript.FocusList);

		EndLevel();
		Frames(2);
		Assert.Equal(MainScript.Mode.LevelSelect, MainScript.CurrentMode);
		Assert.Equal(-300f, GUICameraScrollGlobal.TotalX);
	}

	[Fact]
	public void J6_ElementsAreAnchoredAndScaledForTheScreenSize()
	{
		GUIAutoResolution corner = Button<GUIAutoResolution>("Corner", -100f, -50f, 100f, 50f);
		corner.transform.position = new Vector3(1f, 1f, 0f);
		GUIText label = Make("Label").AddComponent<GUIText>();
		label.transform.position = new Vector3(0.5f, 0.5f, 0f);
		Font original = new Font();
		Font small = new Font();
		label.font = original;
		GUIAutoResolution labelLayout = label.gameObject.AddComponent<GUIAutoResolution>();
		labelLayout.shrinkFont2 = small;
		Frames(1);

		Host.ScreenSize(1920, 1080);
		Frames(1);
		// 1.35 is 1080/800, the smaller of the two ratios to 1280 by 800 (1920/1280 is 1.5). The
		// 100 by 50 corner becomes 135 by 67.5, still touching the top right.
		Assert.Equal(1.35f, corner.CurrentScale, 4);
		Rect rect = corner.guiTexture.GetScreenRect();
		Assert.Equal(1920f, rect.xMax, 2);
		Assert.Equal(1080f, rect.yMax, 2);
		Assert.Equal(135f, rect.width, 2);
		Assert.Equal(67.5f, rect.height, 2);
		Assert.Same(original, label.font);

		Host.ScreenSize(640, 400);
		Frames(1);
		// At 640 by 400 both ratios are 0.5. The label takes the smaller shrinkFont2 font but
		// keeps its screen-fraction x.
		Assert.Equal(0.5f, labelLayout.CurrentScale, 4);
		Assert.Same(small, label.font);
		Assert.Equal(0.5f, label.transform.position.x, 4);
	}

	/// <summary>
	/// An end object for AlienInvaders that ends at once and does not wait for input. Callers
	/// stretch its times as each test needs.
	/// </summary>
	private static EndScript EndOfLevel(string level)
	{
		PlayLevel(level);
		EndScript end = Make<EndScript>("End");
		end.level = MainScript.Levels.AlienInvaders;
		end.endOnNewInput = false;
		end.endTimeSeconds = 0f;
		return end;
	}

	[Fact]
	public void J7_SuccessRecordsTheScoreAndQueuesTheNextLevel()
	{
		StartGame();
		EndScript end = EndOfLevel("AlienLevel");
		end.endTimeSeconds = 1f;
		end.nextBriefingToLoad = "NextBriefing";
		end.nextLevelToLoad = "NextLevel";
		ScoreScript.AddScore(4200);
		// With a one second end time, the level is still running at 0.9 s and has moved to the
		// complete-wait mode by 1.1 s.
		Seconds(0.9f);
		Assert.Equal(MainScript.Mode.Level, MainScript.CurrentMode);
		Seconds(0.2f);
		Assert.Equal(MainScript.Mode.LevelWaitCompleteClose, MainScript.CurrentMode);
		Assert.True(MainScript.LevelComplete);
		Assert.False(MainScript.GameComplete);
		Assert.Equal(4200, MainScript.LevelBestScore(MainScript.Levels.AlienInvaders));
		// The best score is also written to PlayerPrefs under that key, and the next level and
		// briefing are queued.
		Assert.Equal(4200, PlayerPrefs.GetInt("level5score", 0));
		Assert.Equal("NextLevel", MainScript.LevelToLoad);
		Assert.Equal("NextBriefing", MainScript.LevelBriefingToLoad);
	}

	[Fact]
	public void J7_FailureOpensTheFailedScreenAndWaitsForItsButtons()
	{
		StartGame();
		GameObject failed = Make("Failed");
		failed.AddComponent<GUITexture>();
		failed.AddComponent<FailedScript>();
		EndScript end = EndOfLevel("Level1");
		end.failTimeSeconds = 1f;
		// After the one second fail time, the failed screen is shown and the player is paused. Two
		// seconds later the level has still not ended, since it waits for the screen's buttons.
		Seconds(1.2f);
		Assert.True(FailedScript.FailedVisible);
		Assert.True(failed.guiTexture.enabled);
		Assert.True(PlayerScript.PausedFail);
		Seconds(2f);
		Assert.Equal(MainScript.Mode.Level, MainScript.CurrentMode);
		Assert.False(MainScript.LevelComplete);
	}

	[Fact]
	public void J7_ThePlayersDeathOpensTheGameOverScreenAndEndsTheLevelWhenItCloses()
	{
		StartGame();
		EndScript end = EndOfLevel("Level1");
		Frames(1);
		// One frame after IsDead is set, the game over screen is visible. The level ends only
		// after that screen is closed.
		PlayerScript.IsDead = true;
		Frames(1);
		Assert.True(LevelGameOverScript.Visible);
		Frames(5);
		Assert.Equal(MainScript.Mode.Level, MainScript.CurrentMode);
		LevelGameOverScript.Visible = false;
		Frames(2);
		Assert.NotEqual(MainScript.Mode.Level, MainScript.CurrentMode);
		Assert.NotNull(end);
	}

	[Fact]
	public void J8_LevelCompleteScreenIgnoresTouchesDuringItsWaitThenClosesOnATouch()
	{
		StartGame();
		GameObject screen = Make("Level complete");
		screen.AddComponent<GUITexture>();
		screen.AddComponent<LevelCompleteScript>();
		GUIText score = Make("Score", screen.transform).AddComponent<GUIText>();
		score.gameObject.AddComponent<LevelCompleteScoreScript>();
		PlayLevel("Level1");
		ScoreScript.AddScore(4200);
		Frames(1);
		Assert.False(screen.guiTexture.enabled);

		// Marking the level complete and ending it opens the complete screen, pauses the player
		// and shows the score as eleven zero-padded digits.
		MainScript.LevelComplete = true;
		EndLevel();
		Frames(1);
		Assert.Equal(MainScript.Mode.LevelWaitCompleteClose, MainScript.CurrentMode);
		Assert.True(LevelCompleteScript.Visible);
		Assert.True(screen.guiTexture.enabled);
		Assert.True(PlayerScript.PausedLevelComplete);
		Assert.Equal("00000004200", score.text);

		// A tap during the wait is ignored. After three seconds a tap closes the screen, and the
		// next frame unpauses and returns to level select.
		Tap(new Vector2(10f, 10f));
		Frames(1);
		Assert.True(LevelCompleteScript.Visible);
		Seconds(3f);
		Tap(new Vector2(10f, 10f));
		Assert.False(LevelCompleteScript.Visible);
		Frames(1);
		Assert.False(PlayerScript.PausedLevelComplete);
		Assert.Equal(MainScript.Mode.LevelSelect, MainScript.CurrentMode);
	}

	[Fact]
	public void J8_J9_ScreensCloseByThemselvesAfterTheirTime()
	{
		StartGame();
		Make<LevelCompleteScript>("Level complete").autoCloseAfterTimeSeconds = 2f;
		Make<LevelGameOverScript>("Game over").autoCloseAfterTimeSeconds = 2f;
		Frames(1);
		// Both screens are opened by hand. They are still open at 1.5 s and closed by 2.1 s, past
		// their 2 s auto-close time.
		LevelCompleteScript.Visible = true;
		LevelGameOverScript.Visible = true;
		Seconds(1.5f);
		Assert.True(LevelCompleteScript.Visible);
		Assert.True(LevelGameOverScript.Visible);
		Seconds(0.6f);
		Assert.False(LevelCompleteScript.Visible);
		Assert.False(LevelGameOverScript.Visible);
	}

	[Fact]
	public void J9_GameOverScreenIgnoresTouchesDuringItsWaitThenTheLevelEnds()
	{
		StartGame();
		GameObject screen = Make("Game over");
		screen.AddComponent<GUITexture>();
		screen.AddComponent<LevelGameOverScript>();
		EndOfLevel("Level1");
		Frames(1);
		PlayerScript.IsDead = true;
		Frames(1);
		Assert.True(screen.guiTexture.enabled);
		Frames(1);
		Assert.True(PlayerScript.PausedLevelGameOver);
		// Taps are ignored during the wait. After three seconds a tap hides the screen and
		// unpauses at once, and four frames later the game is back at level select.
		Tap(new Vector2(10f, 10f));
		Frames(1);
		Assert.True(LevelGameOverScript.Visible);
		Seconds(3f);
		Tap(new Vector2(10f, 10f));
		Assert.False(LevelGameOverScript.Visible);
		Assert.False(screen.guiTexture.enabled);
		Assert.False(PlayerScript.PausedLevelGameOver);
		Frames(4);
		Assert.Equal(MainScript.Mode.LevelSelect, MainScript.CurrentMode);
	}

	private static GameObject FailedScreen()
	{
		GameObject failed = Make("Failed");
		failed.AddComponent<FailedScript>();
		return failed;
	}

	[Fact]
	public void J10_FailedQuitEndsTheLevel()
	{
		StartGame();
		GameObject failed = FailedScreen();
		// The quit button is a child of the failed screen.
		FailedQuitLevelScript quit = Button<FailedQuitLevelScript>("Quit", 100f, 100f, 100f, 50f, failed.transform);
		PlayLevel("Level1");
		Frames(1);
		FailedScript.FailedVisible = true;
		Frames(1);
		Assert.True(PlayerScript.PausedFail);
		Tap(CentreOf(quit));
		Assert.False(FailedScript.FailedVisible);
		Frames(3);
		Assert.Equal(MainScript.Mode.LevelSelect, MainScript.CurrentMode);
		Assert.False(PlayerScript.PausedFail);
	}

	[Fact]
	public void J10_FailedRestartQueuesTheSameLevelAgain()
	{
		StartGame();
		GameObject failed = FailedScreen();
		FailedRestartLevelScript restart = Button<FailedRestartLevelScript>("Restart", 300f, 100f, 100f, 50f, failed.transform);
		// Three EndLevel calls reach level select. With the names queued, two more go through the
		// briefing to the level.
		EndLevel();
		EndLevel();
		EndLevel();
		MainScript.LevelBriefingToLoad = "Briefing1";
		MainScript.LevelObjectivesToLoad = "Objectives1";
		MainScript.LevelToLoad = "Level1";
		EndLevel();
		EndLevel();
		Assert.Equal(MainScript.Mode.Level, MainScript.CurrentMode);
		FailedScript.FailedVisible = true;
		Frames(1);
		// A single Began touch on one frame is enough for restart to queue the same level and
		// briefing again.
		Host.Touches(new UnityEngine.Touch(CentreOf(restart), 0, TouchPhase.Began));
		Host.Frame(FrameTime);
		Assert.Equal("Level1", MainScript.LevelToLoad);
		Assert.Equal("Briefing1", MainScript.LevelBriefingToLoad);
		Frames(3);
		Assert.Equal(MainScript.Mode.LevelBriefing, MainScript.CurrentMode);
		EndLevel();
		Assert.Equal(MainScript.Mode.Level, MainScript.CurrentMode);
		// Ending the briefing loads the objectives scene and then the level, in that order.
		Assert.Equal("Level1", Host.LoadedLevels[Host.LoadedLevels.Count - 1]);
		Assert.Equal("Objectives1", Host.LoadedLevels[Host.LoadedLevels.Count - 2]);
	}

	private static GameObject Menu()
	{
		GameObject menu = Make("Menu");
		menu.AddComponent<GUITexture>();
		menu.AddComponent<MenuScript>();
		return menu;
	}

	private static void OpenMenu()
	{
		// Escape opens the menu within one frame, and one more frame passes before the caller
		// acts.
		Host.Key(KeyCode.Escape);
		Frames(1);
		Assert.True(MenuScript.MenuVisible);
		Frames(1);
	}

	[Fact]
	public void J11_EscapeInALevelPausesTheGameUnderTheMenuAndCloseResumesIt()
	{
		StartGame();
		GameObject menu = Menu();
		MenuCloseScript close = Button<MenuCloseScript>("Close", 100f, 100f, 100f, 50f, menu.transform);
		close.guiTexture.color = Color.white;
		PlayLevel("Level1");
		// A camera and a ship are added so the pause has a scene to stop. Opening the menu sets
		// timeScale to 0.
		Make<Camera>("Camera");
		GameObject ship = Make("Ship");
		ship.AddComponent<Rigidbody>().useGravity = false;
		ship.AddComponent<PlayerScript>();
		Frames(1);
		Assert.False(menu.guiTexture.enabled);

		OpenMenu();
		Assert.True(menu.guiTexture.enabled);
		Assert.Equal(0f, Time.timeScale);
		// Pressing turns the close button grey while the menu stays open. The release closes it,
		// and two frames later time runs at 1 and the button is white again.
		Touch(CentreOf(close), TouchPhase.Began);
		Assert.Equal(Color.grey.r, close.guiTexture.color.r);
		Assert.True(MenuScript.MenuVisible);
		Touch(CentreOf(close), TouchPhase.Ended);
		Assert.False(MenuScript.MenuVisible);
		Frames(2);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(Color.white.r, close.guiTexture.color.r);
	}

	[Fact]
	public void J11_MenuQuitEndsTheLevelAndExitAsksToQuit()
	{
		StartGame();
		GameObject menu = Menu();
		MenuQuitLevelScript quit = Button<MenuQuitLevelScript>("Quit", 100f, 100f, 100f, 50f, menu.transform);
		MenuExitGameScript exit = Button<MenuExitGameScript>("Exit", 300f, 100f, 100f, 50f, menu.transform);
		PlayLevel("Level1");
		// With the menu closed, the exit button does nothing. With it open, a tap asks to quit and
		// the menu stays visible.
		Tap(CentreOf(exit));
		Assert.False(Host.QuitAsked);
		OpenMenu();
		Tap(CentreOf(exit));
		Assert.True(Host.QuitAsked);
		Assert.True(MenuScript.MenuVisible);

		Frames(1);
		// Quit level puts the game into the warp-out wait rather than ending it at once.
		Tap(CentreOf(quit));
		Assert.Equal(MainScript.Mode.LevelWaitWarpOut, MainScript.CurrentMode);
	}

	[Fact]
	public void J12_CreditsOpenFromTheMenuAndCloseOnATouchButTheUrlLeavesThemOpen()
	{
		StartGame();
		GameObject menu = Menu();
		MenuCreditsScript creditsButton = Button<MenuCreditsScript>("Credits button", 100f, 100f, 100f, 50f, menu.transform);
		GameObject credits = Make("Credits");
		credits.AddComponent<GUITexture>();
		credits.AddComponent<CreditsScript>();
		GUIURL url = Button<GUIURL>("Url", 500f, 500f, 100f, 50f, credits.transform);
		url.urlToOpen = "about:credits";
		PlayLevel("Level1");
		Frames(1);
		Assert.False(credits.guiTexture.enabled);

		OpenMenu();
		Tap(CentreOf(creditsButton));
		Assert.True(CreditsScript.CreditsVisible);
		Assert.False(MenuScript.MenuVisible);
		Assert.True(credits.guiTexture.enabled);
		Frames(2);

		// Tapping the link opens its URL and leaves the credits open. A tap anywhere else closes
		// them.
		Tap(CentreOf(url));
		Frames(2);
		Assert.Equal("about:credits", Host.OpenedURL);
		Assert.True(CreditsScript.CreditsVisible);

		Tap(new Vector2(900f, 100f));
		Assert.False(CreditsScript.CreditsVisible);
		Assert.False(credits.guiTexture.enabled);
	}

	[Fact]
	public void J13_ObjectivesOpenFromTheMenuCloseBackToItAndGoWithTheLevel()
	{
		StartGame();
		GameObject menu = Menu();
		MenuObjectivesScript objectivesButton = Button<MenuObjectivesScript>("Objectives button", 100f, 100f, 100f, 50f, menu.transform);
		GameObject objectives = Make("Objectives");
		objectives.AddComponent<GUITexture>();
		objectives.AddComponent<ObjectivesScript>();
		ObjectivesCloseScript close = Button<ObjectivesCloseScript>("Close", 500f, 500f, 100f, 50f, objectives.transform);
		PlayLevel("Level1");
		Frames(1);
		Assert.False(objectives.guiTexture.enabled);

		OpenMenu();
		Tap(CentreOf(objectivesButton));
		Assert.True(ObjectivesScript.ObjectivesVisible);
		Assert.True(objectives.guiTexture.enabled);
		Assert.False(MenuScript.MenuVisible);
		Frames(2);
		Assert.True(PlayerScript.PausedObjectives);

		// Closing the objectives returns to the menu rather than to the game.
		Tap(CentreOf(close));
		Assert.False(ObjectivesScript.ObjectivesVisible);
		Assert.True(MenuScript.MenuVisible);
		Frames(1);

		// Ending the level destroys the objectives panel and clears the static reference to it.
		EndLevel();
		Assert.True(ObjectivesScript.TheObjectivesScript == null);
		Assert.True(objectives == null);
	}
}
