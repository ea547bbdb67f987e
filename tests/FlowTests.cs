/*
 * Drives MainScript through its modes one frame at a time and checks which scenes Host records as
 * loaded, which queued names it clears, what progress it writes to and reads from PlayerPrefs, and
 * how it filters touches. Each test starts from the world the GameTest constructor resets. The
 * order of the EndLevel calls is what moves the mode forward: Starfire, then Attract, PlanetSelect
 * and LevelSelect, then a briefing or the level itself.
 */
using UnityEngine;
using Xunit;

public class FlowTests : GameTest
{
	[Fact]
	public void J1_GameFlowRunsModesAndLoadsTheirLevelsInOrder()
	{
		// The music prefab is set on the MainScript after its first frame, so it is in place
		// before the LevelBriefing mode is entered later in the test.
		StartGame().GetComponent<MainScript>().MusicLevelSelectAndLevelBriefing = Host.Prefab("Select music");
		Assert.Equal(MainScript.Mode.Starfire, MainScript.CurrentMode);
		// The first frame loads four overlay scenes and then StarfireScene, so the list already
		// holds five names before any mode change.
		Assert.Equal(new[] { "MenuScene", "creditsScene", "levelCompleteScene", "levelGameOverScene", "StarfireScene" }, Host.LoadedLevels);

		// Each EndLevel sets the flag and runs one frame, which moves the mode one step along the
		// menu chain.
		EndLevel();
		Assert.Equal(MainScript.Mode.Attract, MainScript.CurrentMode);
		EndLevel();
		Assert.Equal(MainScript.Mode.PlanetSelect, MainScript.CurrentMode);
		EndLevel();
		Assert.Equal(MainScript.Mode.LevelSelect, MainScript.CurrentMode);

		// With a briefing queued, LevelSelect goes to LevelBriefing first, and the briefing,
		// objectives and level scenes are loaded in that order.
		MainScript.LevelBriefingToLoad = "Briefing1";
		MainScript.LevelObjectivesToLoad = "Objectives1";
		MainScript.LevelToLoad = "Level1";
		EndLevel();
		Assert.Equal(MainScript.Mode.LevelBriefing, MainScript.CurrentMode);
		// The select music is cloned once when the briefing starts and is gone again once the
		// level runs.
		Assert.Equal(1, Count("Select music(Clone)"));
		EndLevel();
		Assert.Equal(MainScript.Mode.Level, MainScript.CurrentMode);
		Assert.Equal(0, Count("Select music(Clone)"));
		// Entering the level clears both queued names and keeps the level's name in ThisLevel.
		Assert.Equal(string.Empty, MainScript.LevelToLoad);
		Assert.Equal(string.Empty, MainScript.LevelBriefingToLoad);
		Assert.Equal("Level1", MainScript.ThisLevel);

		// With LevelComplete set, the flow waits one frame in warp-out, then shows the complete
		// screen and stays in LevelWaitCompleteClose for as long as LevelCompleteScript.Visible is
		// true.
		MainScript.LevelComplete = true;
		EndLevel();
		Assert.Equal(MainScript.Mode.LevelWaitWarpOut, MainScript.CurrentMode);
		Frames(1);
		Assert.Equal(MainScript.Mode.LevelWaitCompleteClose, MainScript.CurrentMode);
		Assert.True(LevelCompleteScript.Visible);
		Frames(5);
		Assert.Equal(MainScript.Mode.LevelWaitCompleteClose, MainScript.CurrentMode);

		// Hiding the complete screen lets the next frame return to LevelSelect, which loads
		// LevelSelectScene a second time.
		LevelCompleteScript.Visible = false;
		Frames(1);
		Assert.Equal(MainScript.Mode.LevelSelect, MainScript.CurrentMode);
		// Index 5 skips the five scenes of the first frame, so the seven names read here are those
		// loaded by the mode changes in this test.
		Assert.Equal(new[] { "AttractScene", "PlanetSelectScene", "LevelSelectScene", "Briefing1", "Objectives1", "Level1", "LevelSelectScene" },
			new System.Collections.Generic.List<string>(Host.LoadedLevels).GetRange(5, 7));
	}

	[Fact]
	public void J1_WithoutBriefingLevelSelectGoesStraightToTheLevelAndAQueuedLevelFollowsTheCompleteScreen()
	{
		StartGame().GetComponent<MainScript>().MusicLevelSelectAndLevelBriefing = Host.Prefab("Select music");
		// PlayLevel queues no briefing, so LevelSelect loads the level directly and the select
		// music is never cloned.
		PlayLevel("Level1");
		Assert.Equal(MainScript.Mode.Level, MainScript.CurrentMode);
		Assert.Equal(0, Count("Select music(Clone)"));

		// With a level queued, ending the current level reaches mode Level again after EndLevel
		// and two more frames, without waiting on LevelCompleteScript.Visible.
		PlayNextLevel("Level2");
		Assert.Equal(MainScript.Mode.Level, MainScript.CurrentMode);
		Assert.Equal("Level2", MainScript.ThisLevel);

		// GameComplete leads to the GameComplete mode, which loads endGameCompleteScene last, and
		// one more EndLevel returns to Attract.
		MainScript.GameComplete = true;
		EndLevel();
		Frames(2);
		Assert.Equal(MainScript.Mode.GameComplete, MainScript.CurrentMode);
		Assert.Equal("endGameCompleteScene", Host.LoadedLevels[Host.LoadedLevels.Count - 1]);
		EndLevel();
		Assert.Equal(MainScript.Mode.Attract, MainScript.CurrentMode);
	}

	[Fact]
	public void J2_ProgressIsSavedWhenALevelEndsAndLoadedAtStart()
	{
		StartGame();
		// Of two results for the same level the higher one, 1200, is kept rather than the later
		// 700, and PlayerPrefs holds it once a level has ended.
		MainScript.LevelCompleted(MainScript.Levels.AlienInvaders, 1200);
		MainScript.LevelCompleted(MainScript.Levels.AlienInvaders, 700);
		MainScript.LevelCompleted(MainScript.Levels.TurretTwist, 300);
		PlayLevel("Level1");
		EndLevel();
		Assert.Equal(1, PlayerPrefs.GetInt("level5complete", 0));
		Assert.Equal(1200, PlayerPrefs.GetInt("level5score", 0));

		// A new start of the game with the same saved values.
		System.Collections.Generic.Dictionary<string, int> saved = new System.Collections.Generic.Dictionary<string, int>(PlayerPrefs.ints);
		// Constructing a test object runs the GameTest reset again, which clears Host and sets
		// every static back to its first value, so the saved ints are copied before it and written
		// back after it.
		new FlowTests();
		foreach (var pair in saved)
		{
			PlayerPrefs.SetInt(pair.Key, pair.Value);
		}
		// Before StartGame the reset statics report nothing completed, so the progress seen
		// afterwards comes from what the first frame reads out of PlayerPrefs.
		Assert.False(MainScript.LevelHasBeenCompleted(MainScript.Levels.AlienInvaders));
		StartGame();
		Assert.True(MainScript.LevelHasBeenCompleted(MainScript.Levels.AlienInvaders));
		Assert.Equal(1200, MainScript.LevelBestScore(MainScript.Levels.AlienInvaders));
		// Completing AlienInvaders and TurretTwist opens TurretTwist and HostileHangers but not
		// MaximumProtection, and the Snow total of 1500 is 1200 plus 300.
		Assert.True(MainScript.LevelEnabled(MainScript.Levels.TurretTwist));
		Assert.True(MainScript.LevelEnabled(MainScript.Levels.HostileHangers));
		Assert.False(MainScript.LevelEnabled(MainScript.Levels.MaximumProtection));
		Assert.Equal(1500, MainScript.PlanetTotalScore(MainScript.Planets.Snow));
		Assert.Equal(0, MainScript.PlanetTotalScore(MainScript.Planets.Ruins));
	}

	[Fact]
	public void J2_OnlyTheFirstLevelsAndPlanetAreOpenAtFirst()
	{
		StartGame();
		Assert.True(MainScript.LevelEnabled(MainScript.Levels.Tutorial1));
		Assert.False(MainScript.LevelEnabled(MainScript.Levels.Tutorial2));
		Assert.True(MainScript.PlanetEnabled(MainScript.Planets.Snow));
		Assert.False(MainScript.PlanetEnabled(MainScript.Planets.Lava));
		// A result for Levels.Unknown raises no error but records no score.
		MainScript.LevelCompleted(MainScript.Levels.Unknown, 50);
		Assert.Equal(0, MainScript.LevelBestScore(MainScript.Levels.Unknown));
	}

	[Fact]
	public void J3_TouchWaitForReleaseHoldsTouchesUntilEveryFingerLifts()
	{
		StartGame();
		Vector2 at = new Vector2(100f, 100f);
		// Host.Touches sets the touches without running a frame, so TouchCount sees the new finger
		// at once.
		Host.Touches(new UnityEngine.Touch(at, 3, TouchPhase.Began));
		Assert.Equal(1, MainScript.TouchCount());
		MainScript.TouchGet(0, out Vector2 position, out int id, out bool isNew, out bool isEnd);
		Assert.Equal(100f, position.x);
		Assert.Equal(3, id);
		Assert.True(isNew);
		Assert.False(isEnd);

		// After TouchWaitForRelease, touches count as zero on every frame where a finger is still
		// down.
		MainScript.TouchWaitForRelease();
		for (int i = 0; i < 3; ++i)
		{
			Touch(at, TouchPhase.Stationary);
			Host.Touches(new UnityEngine.Touch(at, 3, TouchPhase.Stationary));
			Assert.Equal(0, MainScript.TouchCount());
		}
		// A frame with no touches ends the wait, and a finger that begins after that is counted
		// again.
		Host.Touches();
		Frames(1);
		Host.Touches(new UnityEngine.Touch(at, 4, TouchPhase.Began));
		Assert.Equal(1, MainScript.TouchCount());

		// TouchWaitOneFrame reads back as set until the next frame clears it.
		MainScript.TouchWaitOneFrame = true;
		Assert.True(MainScript.TouchWaitOneFrame);
		Frames(1);
		Assert.False(MainScript.TouchWaitOneFrame);
	}
}
