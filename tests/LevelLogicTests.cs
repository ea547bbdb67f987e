/*
 * xUnit checks of in-level game rules: miners beamed up or abducted, the cargo tether, trigger
 * conditions, warp zones and the score display. Each test builds its objects in code, advances
 * simulated time with Frames or Seconds, and then asserts on component fields and on the static
 * counters the game scripts keep. The constructor gives every test a camera and a player ship, and
 * the helpers below add miners and count beams on that ship. xUnit builds a new class instance for
 * each test, so each test starts with its own ship.
 */
using UnityEngine;
using Xunit;

public class LevelLogicTests : GameTest
{
	/// <summary>
	/// The ship made in the constructor. The miner, tether, trigger and score tests measure
	/// distances, collisions and thresholds against it.
	/// </summary>
	private readonly PlayerScript player;

	public LevelLogicTests()
	{
		MakeCamera();
		player = Ship();
		// Seeds the host with 1 before any test step runs, so every run starts from the same seed.
		Host.Seed(1);
	}

	/// <summary>
	/// Builds a miner with a gravity-free rigidbody so it stays where it is placed. Passing
	/// heldInPlace makes the body kinematic, so it cannot drift. Both named children are created
	/// before MinerScript is added, so they already exist when the script first runs.
	/// </summary>
	private static MinerScript Miner(Vector3 position, bool heldInPlace = false)
	{
		GameObject miner = Make("Miner");
		miner.transform.position = position;
		miner.AddComponent<Rigidbody>().useGravity = false;
		miner.rigidbody.isKinematic = heldInPlace;
		miner.AddComponent<Animation>();
		Make("BeamEffect", miner.transform);
		Make("alienTractorBeamPrefab", miner.transform);
		return miner.AddComponent<MinerScript>();
	}

	/// <summary>
	/// Counts only the ship's direct children named exactly "BeamEffect". The tests treat this
	/// count as the number of miners being beamed up at that moment.
	/// </summary>
	private int BeamsOnPlayer()
	{
		int beams = 0;
		for (int i = 0; i < player.transform.childCount; ++i)
		{
			beams += player.transform.GetChild(i).name == "BeamEffect" ? 1 : 0;
		}
		return beams;
	}

	[Fact]
	public void J30_ASlowNearPlayerBeamsAMinerUpForItsScore()
	{
		// One unit to the side and just below a still ship at the origin. One frame is enough to
		// start the beam, and three seconds finish it: the miner is destroyed, the saved counter
		// goes to 1, 50 points are scored and no miner is left.
		MinerScript miner = Miner(new Vector3(1f, -0.1f, 0f));
		Frames(1);
		Assert.Equal(1, BeamsOnPlayer());
		Seconds(3f);
		Assert.True(miner == null);
		Assert.Equal(1, MinerScript.TotalSavedOnThisLevel);
		Assert.Equal(50, ScoreScript.Score);
		Assert.Equal(0, MinerScript.TotalLeftOnThisLevel);
	}

	[Fact]
	public void J30_AFastOrFarPlayerOrABlockedLineStartsNoBeamUp()
	{
		// The miner is 1.5 units away. Three blockers are tried in turn: an upward speed of 2, a
		// distance of 6.5 units after moving the ship to x -5, and a thin rock standing at x 0.75
		// between ship and miner.
		MinerScript miner = Miner(new Vector3(1.5f, -0.1f, 0f));
		player.rigidbody.velocity = new Vector3(0f, 2f, 0f);
		Frames(1);
		Assert.Equal(0, BeamsOnPlayer());

		player.rigidbody.velocity = Vector3.zero;
		player.transform.position = new Vector3(-5f, 0f, 0f);
		Frames(2);
		Assert.Equal(0, BeamsOnPlayer());

		player.transform.position = Vector3.zero;
		GameObject rock = Make("Rock");
		rock.transform.position = new Vector3(0.75f, 0f, 0f);
		rock.transform.localScale = new Vector3(0.2f, 2f, 2f);
		rock.AddComponent<Collider>();
		Frames(2);
		Assert.Equal(0, BeamsOnPlayer());

		// Once the rock is gone, two frames are enough for one beam to start, and the miner still
		// exists at that point.
		Object.Destroy(rock);
		Frames(2);
		Assert.Equal(1, BeamsOnPlayer());
		Assert.NotNull(miner);
	}

	[Fact]
	public void J30_AtMostThreeAreBeamedAtOnceAndThoseLostWithADyingPlayerFreeTheirPlaces()
	{
		// Four kinematic miners at x 0.5, 0.7, 0.9 and 1.1, all within reach. The expected three
		// beams and four remaining miners show a limit of three miners beamed at once.
		for (int i = 0; i < 4; ++i)
		{
			Miner(new Vector3(0.5f + i * 0.2f, -0.1f, 0f), true);
		}
		Seconds(1f);
		Assert.Equal(3, BeamsOnPlayer());
		Assert.Equal(4, MinerScript.TotalLeftOnThisLevel);

		// After the death, only one miner is still counted as left, so the three being beamed are
		// lost. The next second starts a beam on the remaining miner, which shows the freed places
		// can be used again.
		player.Died();
		Frames(1);
		Assert.Equal(1, MinerScript.TotalLeftOnThisLevel);
		Seconds(1f);
		Assert.Equal(1, BeamsOnPlayer());
	}

	[Fact]
	public void J30_AnAlienAbductsAMinerAndMinersRunInsideTheirArea()
	{
		// The ship is moved 50 units away so no beam-up can take this miner. The area is 4 by 2
		// around the origin, and the runner must end inside its XLeft to XRight range.
		player.transform.position = new Vector3(50f, 0f, 0f);
		MinerRunAreaScript area = Make<MinerRunAreaScript>("Run area");
		area.transform.position = new Vector3(0f, 0f, 0f);
		area.transform.localScale = new Vector3(4f, 2f, 1f);
		MinerScript runner = Miner(new Vector3(0.5f, 0f, 0f));
		// Both wave times are 0.1 s, so within three seconds the runner is expected to have moved
		// off x 0.5.
		runner.waveTimeMaximumSeconds = 0.1f;
		runner.waveTimeMinimumSeconds = 0.1f;
		Seconds(3f);
		Assert.InRange(runner.transform.position.x, area.XLeft, area.XRight);
		Assert.NotEqual(0.5f, runner.transform.position.x);

		GameObject alien = Make("Alien");
		// The alien is placed one unit straight above the runner. A single frame with
		// canPickUpMiners set is enough: after the alien is destroyed, the runner is gone and
		// counted as abducted.
		alien.transform.position = new Vector3(runner.transform.position.x, 1f, 0f);
		alien.AddComponent<Rigidbody>().isKinematic = true;
		alien.AddComponent<Animation>().animatePhysics = true;
		alien.AddComponent<AITurretScript>().canPickUpMiners = true;
		Frames(1);
		Object.Destroy(alien);
		Frames(2);
		Assert.True(runner == null);
		Assert.Equal(1, MinerScript.TotalAbductedOnThisLevel);
	}

	[Fact]
	public void J31_ThePlayerIsTetheredAfterTheCountdownWithinReach()
	{
		// The tether object starts 10 units out. One frame after start its gravity is off, and the
		// asserts below show it comes back on once the tether joins it to the ship.
		GameObject cargo = Make("Cargo");
		cargo.transform.position = new Vector3(10f, 0f, 0f);
		cargo.AddComponent<Rigidbody>();
		Make("tractorBeamGreenPrefab", cargo.transform);
		TetherScript tether = cargo.AddComponent<TetherScript>();
		tether.countdown = 1f;
		GameObject timer = Make("Timer");
		timer.AddComponent<GUIText>();
		tether.GuiTimer = timer;
		Frames(1);
		Assert.False(cargo.rigidbody.useGravity);

		// One unit from the cargo the countdown runs and the timer text shows "1". A single frame
		// back at the origin restarts it, so 0.6 s later the tether is still off, and only 1.1 s
		// after the return is it on.
		player.transform.position = new Vector3(9f, 0f, 0f);
		Seconds(0.6f);
		Assert.Equal("1", timer.guiText.text);
		Assert.True(timer.guiText.enabled);
		player.transform.position = Vector3.zero;
		Frames(1);
		player.transform.position = new Vector3(9f, 0f, 0f);
		Seconds(0.6f);
		Assert.False(tether.IsTetherActive);
		Seconds(0.5f);
		Assert.True(tether.IsTetherActive);
		// The tether is a SpringJoint added to the ship, whose connected body is the cargo.
		SpringJoint joint = player.GetComponent<SpringJoint>();
		Assert.Same(cargo.rigidbody, joint.connectedBody);
		Assert.True(cargo.rigidbody.useGravity);

		// Without a player no countdown runs.
		GameObject crate = Make("Crate");
		crate.AddComponent<Rigidbody>();
		Make("tractorBeamGreenPrefab", crate.transform);
		// The crate shares the same timer object, so with the ship destroyed the countdown should
		// leave that text hidden.
		crate.AddComponent<TetherScript>().GuiTimer = timer;
		Object.Destroy(player.gameObject);
		Seconds(0.5f);
		Assert.False(timer.guiText.enabled);
	}

	[Fact]
	public void J32_AndInputsNeedAllAndOrInputsNeedOne()
	{
		// The asserts expect the trigger given 1 to be active after 1.1 s and the one given 2
		// after 2.1 s.
		TriggerScript first = Trigger("First", 1f);
		TriggerScript second = Trigger("Second", 2f);
		// Both must wait for each of its And inputs, while Either fires once any Or input fires.
		// So at 1.1 s only Either has latched, and Both follows at 2.1 s.
		TriggerScript both = Make<TriggerScript>("Both");
		both.triggerInputAnd1 = first.gameObject;
		both.triggerInputAnd2 = second.gameObject;
		TriggerScript either = Make<TriggerScript>("Either");
		either.triggerInputOr1 = first.gameObject;
		either.triggerInputOr2 = second.gameObject;
		Seconds(1.1f);
		Assert.True(first.triggerActivated);
		Assert.False(both.triggerActivated);
		Assert.True(either.triggerActivated);
		Seconds(1f);
		Assert.True(both.triggerActivated);
	}

	[Fact]
	public void J32_EachConditionMustHoldBeforeTheTriggerLatches()
	{
		// Counts needs one miner saved and one power-up collected, and two frames at the start
		// meet neither. Every trigger below is checked as still inactive before its condition is
		// made true.
		TriggerScript counts = Trigger("Counts", 0f);
		counts.triggerTotalMinersSavedGreaterOrEqual = 1;
		counts.triggerTotalPowerupsCollectedGreaterOrEqual = 1;
		GameObject volume = Make("Volume");
		volume.transform.position = new Vector3(0f, 30f, 0f);
		volume.AddComponent<Collider>();
		TriggerScript inside = volume.AddComponent<TriggerScript>();
		inside.triggerPlayerEnteredVolume = true;
		TriggerScript below = Trigger("Below", 0f);
		below.transform.position = new Vector3(0f, 5f, 0f);
		below.triggerYPositionLessOrEqual = true;
		below.triggerYPositionLessOrEqualValue = 0f;
		TriggerScript countdown = Trigger("Countdown", 0f);
		countdown.triggerCountdownEnded = true;
		GUICountdownScript clock = countdown.gameObject.AddComponent<GUICountdownScript>();
		clock.countdownTimeSeconds = 1f;
		Frames(2);
		Assert.False(counts.triggerActivated);
		Assert.False(inside.triggerActivated);
		Assert.False(below.triggerActivated);
		Assert.False(countdown.triggerActivated);

		// A miner in beam reach and a bullet power-up half a unit from the ship. After three
		// seconds both counts have reached 1.
		Miner(new Vector3(1f, -0.1f, 0f));
		PowerUpScript powerUp = Make<PowerUpScript>("Power up");
		powerUp.powerUpType = PowerUpScript.PowerUpType.bullet;
		powerUp.transform.position = new Vector3(0.5f, 0f, 0f);
		Seconds(3f);
		Assert.True(counts.triggerActivated);

		// Entry is simulated directly with the volume and the ship's collider; the volume's
		// position at y 30 plays no part.
		Host.TriggerEnter(volume.collider, player.collider);
		Frames(1);
		Assert.True(inside.triggerActivated);

		// Moving from y 5 to y -1 meets the at-or-below-0 rule within one frame. By this point
		// more than three seconds have passed, so the 1 s countdown has also ended.
		below.transform.position = new Vector3(0f, -1f, 0f);
		Frames(1);
		Assert.True(below.triggerActivated);
		Assert.True(countdown.triggerActivated);
	}

	[Fact]
	public void J33_AWarpZoneMovesThePlayerOntoItsDestinationKeepingDepth()
	{
		GameObject zone = Make("Warp");
		zone.AddComponent<Collider>();
		GameObject exit = Make("Exit");
		// The exit box is 10 wide and 5 tall around (55, 2.5), so it spans x 50 to 60 and y 0 to
		// 5. The ship is expected at x 50, the box's left edge, with its own y of 2 and depth of 3
		// kept.
		exit.transform.position = new Vector3(55f, 2.5f, 0f);
		exit.AddComponent<Collider>();
		exit.collider.size = new Vector3(10f, 5f, 1f);
		zone.AddComponent<WarpPlayerScript>().destination = exit;
		player.transform.position = new Vector3(10f, 2f, 3f);
		Frames(1);
		Host.TriggerEnter(zone.collider, player.collider);
		Assert.Equal(50f, player.transform.position.x);
		Assert.Equal(2f, player.transform.position.y);
		Assert.Equal(3f, player.transform.position.z);
	}

	[Fact]
	public void J34_ScoreGivesLivesAndBombsAtThresholdsAndShowsElevenDigits()
	{
		// The first 250 points stay under the 300 bomb threshold and show as eleven zero-padded
		// digits.
		player.scoreToGainLife = 1000;
		player.scoreToGainBomb = 300;
		int lives = player.numberOfExtraLives;
		int bombs = player.numberOfBombs;
		GUIText label = Make("Score").AddComponent<GUIText>();
		label.gameObject.AddComponent<ScoreScript>();
		ScoreScript.AddScore(250);
		Frames(1);
		Assert.Equal("00000000250", label.text);
		Assert.Equal(bombs, player.numberOfBombs);
		// The running total reaches 1050, past the 1000 life threshold, and the asserts expect
		// exactly one more life and one more bomb.
		ScoreScript.AddScore(800);
		Assert.Equal(lives + 1, player.numberOfExtraLives);
		Assert.Equal(bombs + 1, player.numberOfBombs);

		// The score label stays shown while the menu is closed and is hidden once MenuVisible is
		// set.
		Make<MenuScript>("Menu");
		Frames(1);
		Assert.True(label.enabled);
		MenuScript.MenuVisible = true;
		Frames(1);
		Assert.False(label.enabled);
	}

	[Fact]
	public void J34_AFlyingScoreIsAddedWhenItArrives()
	{
		GUIText label = Make("Score").AddComponent<GUIText>();
		// The label sits near the top right corner, and the flying copy starts at (1, 1).
		label.transform.position = new Vector3(0.9f, 0.9f, 0f);
		label.gameObject.AddComponent<ScoreScript>();
		GameObject flyer = Host.Prefab("Flyer");
		flyer.AddComponent<GUIText>();
		flyer.AddComponent<ScoreFlyScript>();
		Frames(1);
		// Nothing is added at the call itself. A clone of the flyer prefab shows "120", the score
		// is still 0 at 1.5 s, and by 2.5 s the points are added and the clone is destroyed.
		ScoreScript.AddFlyingScore(120, new Vector3(1f, 1f, 0f), flyer);
		Assert.Equal(0, ScoreScript.Score);
		GameObject flying = Find("Flyer(Clone)");
		Assert.Equal("120", flying.guiText.text);
		Seconds(1.5f);
		Assert.Equal(0, ScoreScript.Score);
		Seconds(1f);
		Assert.Equal(120, ScoreScript.Score);
		Assert.True(flying == null);
	}
}
