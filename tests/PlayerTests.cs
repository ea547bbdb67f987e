/*
 * xUnit checks of the player ship's controls and states: touch thrust and turning, the four fire
 * buttons and weapon slots, power-up levels, the shield, camera limits, damage zones, respawn,
 * pause and the life and bomb icons. Tests build a ship and its GUI buttons in code, feed touches
 * through the Touch, Tap and Hold helpers, step time, and assert on the ship's transform,
 * rigidbody and static fields. Slot order is shown by the tests: button 1 fires the beam, 2 the
 * missile, 3 the bullet and 4 the bomb.
 */
using UnityEngine;
using Xunit;

public class PlayerTests : GameTest
{
	/// <summary>
	/// Kept so the camera-limit test can read where the camera moved.
	/// </summary>
	private readonly GameObject camera;

	public PlayerTests()
	{
		camera = MakeCamera();
	}

	/// <summary>Fire buttons 1 to 4 from the top of the right edge down.</summary>
	private static PlayerFireScript[] FireButtons()
	{
		PlayerFireScript[] buttons = new PlayerFireScript[4];
		for (int i = 0; i < 4; ++i)
		{
			// Every button is 100 by 100 at x 1100, with y 600, 450, 300 and 150, so index 0 is
			// the top one.
			buttons[i] = Button<PlayerFireScript>("Fire " + (i + 1), 1100f, 600f - i * 150f, 100f, 100f);
		}
		return buttons;
	}

	/// <summary>
	/// Sends one Stationary touch for each FrameTime step of the span; a span that is not a whole
	/// number of steps gets one extra touch.
	/// </summary>
	private static void Hold(Vector2 at, float seconds, int finger = 0)
	{
		for (float t = 0f; t < seconds; t += FrameTime)
		{
			Touch(at, TouchPhase.Stationary, finger);
		}
	}

	[Fact]
	public void J14_ATouchNearTheThrustAreaEdgeTurnsAndPushesTheShip()
	{
		// The thrust area is the 400 by 400 square at the screen's bottom left, with its centre at
		// (200, 200).
		PlayerScript player = Ship();
		PlayerThrustTurnScript area = Button<PlayerThrustTurnScript>("Thrust", 0f, 0f, 400f, 400f);
		area.directionRing = Make("Ring");
		area.directionRing.AddComponent<GUITexture>().pixelInset = new Rect(-25f, -25f, 50f, 50f);
		player.thrust = 60f;
		Frames(1);
		Assert.False(area.directionRing.guiTexture.enabled);

		// A touch at (390, 200) lies 190 px right of the centre, so the ship should turn its up
		// axis to +x and gain speed along it.
		Touch(new Vector2(390f, 200f), TouchPhase.Began, 1);
		Hold(new Vector2(390f, 200f), 0.5f, 1);
		Assert.Equal(1f, player.transform.up.x, 3);
		Assert.True(player.rigidbody.velocity.x > 1f);
		Assert.True(player.transform.position.x > 0.1f);
		Assert.True(area.directionRing.guiTexture.enabled);
		// The ring's position is in screen fractions of 1280 by 800, so it sits right under the
		// finger.
		Assert.Equal(390f / 1280f, area.directionRing.transform.position.x, 4);
		Assert.Equal(200f / 800f, area.directionRing.transform.position.y, 4);
	}

	[Fact]
	public void J14_DeadZoneTurnsWithoutForceAndTheFirstFingerKeepsTheThrust()
	{
		PlayerScript player = Ship();
		Button<PlayerThrustTurnScript>("Thrust", 0f, 0f, 400f, 400f);
		player.thrust = 60f;
		Frames(1);

		// The offset from the centre is (-10, 10), a 45 degree up-left direction, so up.x is about
		// -0.707. The offset is small enough to give no push, so velocity stays 0.
		Touch(new Vector2(190f, 210f), TouchPhase.Began, 1);
		Hold(new Vector2(190f, 210f), 0.2f, 1);
		Assert.Equal(-0.707f, player.transform.up.x, 2);
		Assert.Equal(0f, player.rigidbody.velocity.magnitude, 4);

		// Slid out of the area, the finger that began inside still thrusts; a new one outside does not.
		Touch(new Vector2(200f, 390f), TouchPhase.Moved, 1);
		Hold(new Vector2(200f, 700f), 0.3f, 1);
		Assert.True(player.rigidbody.velocity.y > 1f);
		// An empty Host.Touches() call serves as the release before the ship's speed is cleared.
		Host.Touches();
		Frames(1);
		player.rigidbody.velocity = Vector3.zero;
		Touch(new Vector2(600f, 700f), TouchPhase.Began, 2);
		Hold(new Vector2(600f, 700f), 0.3f, 2);
		Assert.Equal(0f, player.rigidbody.velocity.magnitude, 3);
	}

	/// <summary>
	/// Gives the ship a beam (flagged isBeam, with a "beam1" child), a missile, a bullet and a bomb
	/// weapon, and builds the four fire buttons. Two frames let the scripts start before any touch.
	/// </summary>
	private PlayerScript ArmedShip(out PlayerFireScript[] buttons)
	{
		PlayerScript player = Ship();
		player.weaponBeam1 = Weapon("Beam");
		player.weaponBeam1.GetComponent<BulletScript>().isBeam = true;
		Make("beam1", player.weaponBeam1.transform);
		player.weaponMissile1 = Weapon("Missile");
		player.weaponBullet1 = Weapon("Bullet", 0.5f);
		player.weaponBulletBomb = Weapon("Bomb");
		buttons = FireButtons();
		Frames(2);
		return player;
	}

	[Fact]
	public void J15_FireButtonsFireTheirSlotsWeapons()
	{
		PlayerScript player = ArmedShip(out PlayerFireScript[] buttons);
		player.transform.position = new Vector3(2f, 3f, 0f);
		// Button index 2 fires the bullet. The bullet is expected to spawn at the ship's x of 2,
		// on the "Bullet Player" layer, moving up at 10.
		Tap(CentreOf(buttons[2]));
		Assert.Equal(1, Count("Bullet(Clone)"));
		GameObject bullet = Find("Bullet(Clone)");
		Assert.Equal(LayerMask.NameToLayer("Bullet Player"), bullet.layer);
		Assert.Equal(10f, bullet.rigidbody.velocity.y, 3);
		Assert.Equal(2f, bullet.transform.position.x, 3);

		Tap(CentreOf(buttons[1]));
		Assert.Equal(1, Count("Missile(Clone)"));
	}

	[Fact]
	public void J15_HoldingAutoFiresAndTheLiveBulletCapStopsMore()
	{
		PlayerScript player = ArmedShip(out PlayerFireScript[] buttons);
		// Holding for 0.4 s gives only the first shot, and by 0.6 s a second has followed.
		Touch(CentreOf(buttons[2]), TouchPhase.Began);
		Hold(CentreOf(buttons[2]), 0.4f);
		Assert.Equal(1, Count("Bullet(Clone)"));
		Hold(CentreOf(buttons[2]), 0.2f);
		Assert.Equal(2, Count("Bullet(Clone)"));

		Host.Touches();
		Frames(1);
		// The cap is set to 2 with a 0.1 s repeat, yet a full second of holding ends with four
		// clones in all, far fewer than one per 0.1 s.
		player.weaponBullet1.GetComponent<BulletScript>().playerLimitMaxBulletsAtOnce = 2;
		player.weaponBullet1.GetComponent<BulletScript>().autoFireTimeSeconds = 0.1f;
		Touch(CentreOf(buttons[2]), TouchPhase.Began);
		Hold(CentreOf(buttons[2]), 1f);
		Assert.Equal(4, Count("Bullet(Clone)"));
	}

	[Fact]
	public void J15_BombsAreSpentAndABeamChargesWhileHeldAndFiresOnRelease()
	{
		PlayerScript player = ArmedShip(out PlayerFireScript[] buttons);
		// Three taps with two bombs give two bomb clones and leave none; the third tap fires
		// nothing.
		player.numberOfBombs = 2;
		for (int i = 0; i < 3; ++i)
		{
			Tap(CentreOf(buttons[3]));
			Frames(1);
		}
		Assert.Equal(2, Count("Bomb(Clone)"));
		Assert.Equal(0, player.numberOfBombs);

		// The beam clone appears on the first touch. While held, even for 3.5 s, its "beam1" child
		// stays inactive and no second clone appears.
		Touch(CentreOf(buttons[0]), TouchPhase.Began);
		GameObject beam = Find("Beam(Clone)");
		Hold(CentreOf(buttons[0]), 3.5f);
		Assert.False(beam.transform.Find("beam1").gameObject.active);
		Assert.Equal(1, Count("Beam(Clone)"));
		// Release turns "beam1" on within two frames, and the beam is gone four seconds later.
		Host.Touches();
		Frames(2);
		Assert.True(beam.transform.Find("beam1").gameObject.active);
		Seconds(4f);
		Assert.True(beam == null);
	}

	[Fact]
	public void J16_DraggingBetweenFireButtonsSwapsTheirWeapons()
	{
		ArmedShip(out PlayerFireScript[] buttons);
		// A drag from the bullet button to the beam button swaps the two slots. Tapping slot 1
		// then fires a bullet, and tapping slot 3 fires a beam.
		Touch(CentreOf(buttons[2]), TouchPhase.Began);
		Touch(CentreOf(buttons[0]), TouchPhase.Moved);
		Host.Touches();
		Frames(2);
		// Sliding over a fire button fires it too, so only the taps after the drag are counted.
		int bullets = Count("Bullet(Clone)");
		Tap(CentreOf(buttons[0]));
		Frames(1);
		Assert.Equal(bullets + 1, Count("Bullet(Clone)"));
		int beams = Count("Beam(Clone)");
		Tap(CentreOf(buttons[2]));
		Assert.Equal(beams + 1, Count("Beam(Clone)"));
	}

	[Fact]
	public void J16_DraggingFromAPowerIconPlacesThatWeapon()
	{
		ArmedShip(out PlayerFireScript[] buttons);
		// A bullet power icon at the bottom centre, dragged onto the missile slot.
		PlayerPowerScript icon = Button<PlayerPowerScript>("Bullet power", 600f, 50f, 80f, 80f);
		icon.powerType = PlayerPowerScript.PowerType.bullet;
		Frames(2);
		Touch(CentreOf(icon), TouchPhase.Began);
		Touch(CentreOf(buttons[1]), TouchPhase.Moved);
		Host.Touches();
		Frames(2);
		// Across the two taps the asserts expect one bullet in all and one new missile, so the
		// missile moved to the bullet's old slot.
		int missiles = Count("Missile(Clone)");
		Tap(CentreOf(buttons[1]));
		Frames(1);
		Tap(CentreOf(buttons[2]));
		Assert.Equal(1, Count("Bullet(Clone)"));
		Assert.Equal(missiles + 1, Count("Missile(Clone)"));
	}

	[Fact]
	public void J16_PowerUpsRaiseTheWeaponLevelUpToThree()
	{
		PlayerScript player = ArmedShip(out PlayerFireScript[] buttons);
		// The level two bullet weapon and its icon, used once the bullet power-up reaches level
		// two.
		player.weaponBullet2 = Weapon("Bullet two");
		player.iconBullet2 = Host.Prefab("Bullet icon two");
		player.iconBullet2.AddComponent<GUITexture>().pixelInset = new Rect(0f, 0f, 40f, 40f);
		PlayerScript.PowerUp(PowerUpScript.PowerUpType.bullet, 0.4f);
		Assert.Equal(0.4f, PlayerScript.GetPowerUpFraction(PowerUpScript.PowerUpType.bullet), 4);
		// The total 0.4 + 0.7 passes 1, so the level goes to two and the fraction starts again at
		// 0 rather than carrying 0.1.
		PlayerScript.PowerUp(PowerUpScript.PowerUpType.bullet, 0.7f);
		Assert.Equal(PlayerScript.WeaponLevel.two, PlayerScript.GetPowerUpLevel(PowerUpScript.PowerUpType.bullet));
		Assert.Equal(0f, PlayerScript.GetPowerUpFraction(PowerUpScript.PowerUpType.bullet));
		Tap(CentreOf(buttons[2]));
		Assert.Equal(1, Count("Bullet two(Clone)"));
		// The slot's button now shows the level two icon, centred on it.
		Assert.Equal(1, Count("Bullet icon two(Clone)"));
		// The level two icon clone is placed so its horizontal centre matches the button's centre.
		Assert.Equal(CentreOf(buttons[2]).x, Find("Bullet icon two(Clone)").guiTexture.GetScreenRect().center.x, 2);

		// Two more full power-ups reach level three, where the fraction stays at 1. Only the
		// bullet changes: the missile is still level one.
		PlayerScript.PowerUp(PowerUpScript.PowerUpType.bullet, 1f);
		PlayerScript.PowerUp(PowerUpScript.PowerUpType.bullet, 1f);
		Assert.Equal(PlayerScript.WeaponLevel.three, PlayerScript.GetPowerUpLevel(PowerUpScript.PowerUpType.bullet));
		Assert.Equal(1f, PlayerScript.GetPowerUpFraction(PowerUpScript.PowerUpType.bullet));
		Assert.Equal(PlayerScript.WeaponLevel.one, PlayerScript.GetPowerUpLevel(PowerUpScript.PowerUpType.missile));
	}

	[Fact]
	public void J17_HeldShieldDrainsAndRefusesDamageThenRechargesAfterTheDelay()
	{
		PlayerScript player = Ship();
		// The shield drains empty in 1 s held, refills from empty in 2 s, and waits 0.5 s after
		// release before refilling.
		player.shieldDrainTimeSeconds = 1f;
		player.shieldChargeTimeSeconds = 2f;
		player.shieldChargeDelaySeconds = 0.5f;
		PlayerShieldScript shield = Button<PlayerShieldScript>("Shield", 1100f, 50f, 100f, 100f);
		Frames(2);

		Touch(CentreOf(shield), TouchPhase.Began);
		// Half a second held leaves about half the shield. While up, TakeDamage returns false and
		// health stays at 10.
		Hold(CentreOf(shield), 0.5f);
		Assert.True(player.ShieldIsUp);
		Assert.Equal(0.5f, player.ShieldFraction, 1);
		HealthScript health = player.GetComponent<HealthScript>();
		Assert.False(health.TakeDamage(3f, true, false));
		Assert.Equal(10f, health.health);

		Host.Touches();
		// At 0.4 s after release the shield is down and still inside the 0.5 s delay. At 0.9 s it
		// has charged for 0.4 s at half a shield per second, so the fraction has grown by 0.2.
		Seconds(0.4f);
		float waited = player.ShieldFraction;
		Assert.False(player.ShieldIsUp);
		Seconds(0.5f);
		Assert.Equal(waited + 0.2f, player.ShieldFraction, 1);
		Assert.True(health.TakeDamage(3f, true, false));
	}

	/// <summary>
	/// Makes a collider marker named after its boundary kind, for PlayerBoundaryScript to read.
	/// </summary>
	private static void Boundary(PlayerBoundaryScript.CameraBoundary kind, Vector3 position)
	{
		GameObject marker = Make(kind.ToString());
		marker.transform.position = position;
		marker.AddComponent<Collider>();
		marker.AddComponent<PlayerBoundaryScript>().cameraBoundary = kind;
	}

	[Fact]
	public void J18_TheCameraFollowsTheShipAndStopsAtTheLevelsLimits()
	{
		// The right limit is at x 20, the ground at y -5 and the below-ground right limit at x 40.
		// The asserts show each limit stored half a unit inside: 19.5 and -4.5.
		Boundary(PlayerBoundaryScript.CameraBoundary.AboveGroundRight, new Vector3(20f, 0f, 0f));
		Boundary(PlayerBoundaryScript.CameraBoundary.GroundLevel, new Vector3(0f, -5f, 0f));
		Boundary(PlayerBoundaryScript.CameraBoundary.BelowGroundRight, new Vector3(40f, -20f, 0f));
		PlayerScript player = Ship();
		Frames(1);
		Assert.Equal(19.5f, PlayerBoundaryScript.AboveGroundRight);
		Assert.Equal(-4.5f, PlayerBoundaryScript.GroundLevelTop);

		player.transform.position = new Vector3(1f, 2f, 0f);
		Frames(1);
		// Within the limits, the camera is centred on the ship at a depth of -10.
		Assert.Equal(1f, camera.transform.position.x, 3);
		Assert.Equal(2f, camera.transform.position.y, 3);
		Assert.Equal(-10f, camera.transform.position.z, 3);

		// The view is 16 units either side: at x 15 its right edge would pass 19.5 by 11.5.
		player.transform.position = new Vector3(15f, 2f, 0f);
		Frames(1);
		Assert.Equal(3.5f, camera.transform.position.x, 3);

		// Below ground the below-ground limit holds instead.
		player.transform.position = new Vector3(15f, -20f, 0f);
		Frames(1);
		Assert.Equal(15f, camera.transform.position.x, 3);
		player.transform.position = new Vector3(35f, -20f, 0f);
		Frames(1);
		Assert.Equal(23.5f, camera.transform.position.x, 3);
	}

	[Fact]
	public void J19_DamageZonesHurtOnEntryAndEachSecondInside()
	{
		PlayerScript player = Ship();
		GameObject zone = Make("Lava");
		zone.AddComponent<Collider>();
		PlayerTakeDamageScript damage = zone.AddComponent<PlayerTakeDamageScript>();
		// Entry costs 2 of the 10 health, and staying inside costs 4 per second.
		damage.damageOnFirstTouch = 2f;
		damage.damagePerSecond = 4f;
		HealthScript health = player.GetComponent<HealthScript>();
		Frames(1);

		Host.TriggerEnter(zone.collider, player.collider);
		Assert.Equal(8f, health.health, 3);
		// Half a second inside takes 2 more, leaving about 6. After the exit, health no longer
		// falls.
		Seconds(0.5f);
		Assert.Equal(6f, health.health, 1);
		Host.TriggerExit(zone.collider, player.collider);
		Seconds(0.5f);
		Assert.Equal(6f, health.health, 1);
	}

	[Fact]
	public void J19_AShieldedOrNewlySpawnedShipTakesNoZoneDamage()
	{
		PlayerScript player = Ship();
		// For its first second the ship is invulnerable, so entry does no damage.
		player.spawnInvulnerableTimeSeconds = 1f;
		GameObject zone = Make("Lava");
		zone.AddComponent<Collider>();
		zone.AddComponent<PlayerTakeDamageScript>().damageOnFirstTouch = 2f;
		PlayerShieldScript shield = Button<PlayerShieldScript>("Shield", 1100f, 50f, 100f, 100f);
		HealthScript health = player.GetComponent<HealthScript>();
		Frames(1);
		Host.TriggerEnter(zone.collider, player.collider);
		Assert.Equal(10f, health.health);

		Seconds(1f);
		// The shield is raised by the Began touch alone, so the entry right after it is refused.
		Touch(CentreOf(shield), TouchPhase.Began);
		Host.TriggerEnter(zone.collider, player.collider);
		Assert.Equal(10f, health.health);
	}

	[Fact]
	public void J20_WarpInDeathLivesAndPause()
	{
		PlayerScript player = Ship();
		// The warp-in effect clone appears on the first frame, and the ship's scale grows from 0
		// to 1 over one second (0.5 at half a second).
		player.warpInEffect = Host.Prefab("Warp in");
		player.warpInScaleTimeSeconds = 1f;
		player.spawnInvulnerableTimeSeconds = 2f;
		player.numberOfExtraLives = 2;
		player.transform.position = new Vector3(3f, 4f, 0f);
		Frames(1);
		Assert.Equal(1, Count("Warp in(Clone)"));
		Assert.True(player.WarpInActive);
		Seconds(0.5f);
		Assert.Equal(0.5f, player.transform.localScale.x, 1);
		Seconds(0.6f);
		Assert.Equal(1f, player.transform.localScale.x, 3);
		// At 1.1 s the ship is still inside its 2 s invulnerability, and at 2.1 s it is not.
		Assert.True(player.IsInvulnerable);
		Seconds(1f);
		Assert.False(player.IsInvulnerable);

		player.rigidbody.velocity = new Vector3(5f, 0f, 0f);
		player.SetOverrideRespawnPosition(new Vector3(-7f, 1f, 0f));
		// 20 damage is more than the 10 health. One of the two lives is used, the ship reappears
		// at the override position with no speed and full health, and it is invulnerable again.
		player.GetComponent<HealthScript>().TakeDamage(20f, false, false);
		Assert.Equal(1, player.numberOfExtraLives);
		Assert.Equal(-7f, player.transform.position.x);
		Assert.Equal(0f, player.rigidbody.velocity.magnitude);
		Assert.False(PlayerScript.IsDead);
		Assert.Equal(10f, player.GetComponent<HealthScript>().health);
		Assert.True(player.IsInvulnerable);

		// A death while still growing respawns it to its full size again.
		Seconds(0.5f);
		// A death half way through the new warp-in also has a life to spend, and the ship still
		// ends at full size.
		player.Died();
		Seconds(1.1f);
		Assert.Equal(1f, player.transform.localScale.x, 3);

		// With no lives left, this death sets IsDead and shrinks the ship to scale 0.
		player.Died();
		Assert.True(PlayerScript.IsDead);
		Assert.Equal(0f, player.transform.localScale.x);
	}

	[Fact]
	public void J20_APauseFlagStopsTheShip()
	{
		PlayerScript player = Ship();
		// A scale of 2 is set to show that pausing and resuming do not reset the ship's size.
		player.transform.localScale = new Vector3(2f, 2f, 2f);
		Frames(1);
		player.rigidbody.velocity = new Vector3(1f, 0f, 0f);
		// Two frames after the flag is set, time is stopped, so half a second moves nothing.
		// Clearing it restores time at 1 and the motion resumes.
		PlayerScript.PausedMenu = true;
		Frames(2);
		Assert.Equal(0f, Time.timeScale);
		float x = player.transform.position.x;
		Seconds(0.5f);
		Assert.Equal(x, player.transform.position.x);
		PlayerScript.PausedMenu = false;
		Frames(2);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(player.transform.position.x > x);
		Assert.Equal(2f, player.transform.localScale.x);
	}

	[Fact]
	public void J21_LifeAndBombIconsNumberThemselvesAndShowTheCounts()
	{
		PlayerScript player = Ship();
		player.numberOfExtraLives = 2;
		player.numberOfBombs = 1;
		// The icons are made out of order. The asserts expect them numbered by their x of 100, 200
		// and 300, which here matches their name order too.
		PlayerExtraLifeScript third = Button<PlayerExtraLifeScript>("Life c", 300f, 700f, 50f, 50f);
		PlayerExtraLifeScript first = Button<PlayerExtraLifeScript>("Life a", 100f, 700f, 50f, 50f);
		PlayerExtraLifeScript second = Button<PlayerExtraLifeScript>("Life b", 200f, 700f, 50f, 50f);
		PlayerBombIconScript bombB = Button<PlayerBombIconScript>("Bomb b", 200f, 640f, 50f, 50f);
		PlayerBombIconScript bombA = Button<PlayerBombIconScript>("Bomb a", 100f, 640f, 50f, 50f);
		Frames(2);
		Assert.Same(first, PlayerScript.ExtraLife1);
		Assert.Same(second, PlayerScript.ExtraLife2);
		Assert.Same(third, PlayerScript.ExtraLife3);
		Assert.Same(bombA, PlayerScript.BombIcon1);
		// With two lives only the first two life icons show, and with one bomb only the first bomb
		// icon.
		Assert.True(first.guiTexture.enabled);
		Assert.True(second.guiTexture.enabled);
		Assert.False(third.guiTexture.enabled);
		Assert.True(bombA.guiTexture.enabled);
		Assert.False(bombB.guiTexture.enabled);

		// Once the menu is visible, the life and bomb icons are hidden.
		Make<MenuScript>("Menu");
		Frames(1);
		MenuScript.MenuVisible = true;
		Frames(1);
		Assert.False(first.guiTexture.enabled);
		Assert.False(bombA.guiTexture.enabled);
	}
}
