/*
 * Exercises the combat scripts through the stub engine. Each test builds objects with helpers
 * inherited from GameTest, advances the world with Frames or Seconds, and then checks positions,
 * clone counts, health and the scripts' static tallies. The helpers below make a moving creator,
 * fire a cloned weapon prefab from it and place a damageable target, so each test's numbers trace
 * back to those setups. Clones are counted by name, since the stub names every copy "name(Clone)".
 * Static lists and counters are checked after destroys and level loads to show they follow the
 * objects.
 */
using UnityEngine;
using Xunit;

public class CombatTests : GameTest
{
	/// <summary>
	/// Runs before each test, since xUnit makes a new instance of the class for every test.
	/// </summary>
	public CombatTests()
	{
		MakeCamera();
	}

	/// <summary>
	/// Gravity is off so the creator's velocity stays as set on every frame; the bullet tests read
	/// it back as the velocity a bullet inherits.
	/// </summary>
	private static GameObject Creator(Vector3 position, Vector3 velocity)
	{
		GameObject creator = Make("Creator");
		creator.transform.position = position;
		creator.AddComponent<Rigidbody>().velocity = velocity;
		creator.rigidbody.useGravity = false;
		return creator;
	}

	/// <summary>
	/// Clones the weapon prefab and hands the bullet its creator. byPlayer goes in as the second
	/// argument and its negation as the fourth; together they decide the layer the first test
	/// checks.
	/// </summary>
	private static BulletScript Fire(GameObject prefab, GameObject creator, bool byPlayer = true)
	{
		BulletScript bullet = (Object.Instantiate(prefab) as GameObject).GetComponent<BulletScript>();
		bullet.CreatedBy(creator, byPlayer, false, !byPlayer, true, false);
		return bullet;
	}

	/// <summary>
	/// The collider makes the target something bullets and collisions can hit.
	/// onlyTakeDamageFromPlayer is cleared so any damage counts, unless a test sets it back as J27
	/// does.
	/// </summary>
	private static HealthScript Target(string name, Vector3 position, float health)
	{
		GameObject target = Make(name);
		target.transform.position = position;
		target.AddComponent<Collider>();
		HealthScript script = target.AddComponent<HealthScript>();
		script.health = health;
		script.onlyTakeDamageFromPlayer = false;
		return script;
	}

	[Fact]
	public void J22_CreatedByPlacesTheBulletAheadWithItsLayerAndVelocity()
	{
		GameObject prefab = Weapon("Bullet");
		prefab.GetComponent<BulletScript>().gainCreationOffset = 1f;
		// A creator at y 2 with an offset of 1 gives the expected y of 3, and the x velocity of 3
		// matches the creator's.
		BulletScript bullet = Fire(prefab, Creator(new Vector3(1f, 2f, 0f), new Vector3(3f, 0f, 0f)));
		Assert.Equal(LayerMask.NameToLayer("Bullet Player"), bullet.gameObject.layer);
		Assert.Equal(3f, bullet.transform.position.y, 4);
		Assert.Equal(3f, bullet.rigidbody.velocity.x, 4);
		Assert.Equal(10f, bullet.rigidbody.velocity.y, 4);

		BulletScript enemy = Fire(prefab, Creator(Vector3.zero, Vector3.zero), false);
		Assert.Equal(LayerMask.NameToLayer("Bullet AI"), enemy.gameObject.layer);
		// Player and AI bullets sit on layers whose collisions are ignored, so the two sides'
		// shots pass through each other.
		Assert.True(Physics.GetIgnoreLayerCollision(enemy.gameObject.layer, bullet.gameObject.layer));
	}

	[Fact]
	public void J22_MultiBulletsFanOverTheirAngle()
	{
		GameObject prefab = Weapon("Spread");
		BulletScript spread = prefab.GetComponent<BulletScript>();
		spread.multiNumberOfBullets = 3;
		spread.multiAngleInDegrees = 90f;
		spread.gainParentVelocity = false;
		// A turret's creator has no rigidbody, and its shots fan the same way.
		foreach (GameObject creator in new[] { Creator(Vector3.zero, Vector3.zero), Make("Turret") })
		{
			Fire(prefab, creator);
			// A bullet cloned from an already cloned bullet carries the suffix twice, so both
			// names are counted; together they must make exactly the three asked for.
			Assert.Equal(3, Count("Spread(Clone)") + Count("Spread(Clone)(Clone)"));
			float[] xs = System.Array.ConvertAll(World.objects.FindAll(g => g.name.StartsWith("Spread(")).ToArray(), g => g.rigidbody.velocity.x);
			System.Array.Sort(xs);
			// With speed 10, as the y velocity in J22 shows, and 90 degrees split over three
			// bullets, the fan is -45, 0 and 45 degrees; 10 × sin 45° ≈ 7.071.
			Assert.Equal(-7.071f, xs[0], 2);
			Assert.Equal(0f, xs[1], 2);
			Assert.Equal(7.071f, xs[2], 2);
			// Destroys the fan at once so the count for the second creator starts from zero.
			World.objects.FindAll(g => g.name.StartsWith("Spread(")).ForEach(Object.DestroyImmediate);
		}
	}

	[Fact]
	public void J22_AnExpiredBulletLeavesItsEffectWhereItWas()
	{
		GameObject prefab = Weapon("Bullet");
		prefab.GetComponent<BulletScript>().lifeTimeSeconds = 1f;
		prefab.GetComponent<BulletScript>().createWhenLifeTimeExpires = Host.Prefab("Spark");
		BulletScript bullet = Fire(prefab, Creator(Vector3.zero, Vector3.zero));
		// At 0.9 s into a 1 s life the bullet still lives and no spark exists; 0.2 s later it is
		// past its life, gone, and the spark has been made.
		Seconds(0.9f);
		Assert.True(bullet != null);
		Assert.Equal(0, Count("Spark(Clone)"));
		Seconds(0.2f);
		Assert.True(bullet == null);
		Assert.Equal(1, Count("Spark(Clone)"));
		// The spark sits where the bullet expired, about 1 s at 10 units per second up; the range
		// from 9.5 to 10.5 allows for frame steps.
		Assert.InRange(Find("Spark(Clone)").transform.position.y, 9.5f, 10.5f);

		// A bullet kept for its trail leaves the effect once.
		prefab.AddComponent<TrailRenderer>().time = 0.5f;
		Fire(prefab, Creator(Vector3.zero, Vector3.zero));
		// With a 0.5 s trail the bullet may be kept past its life, and 1.3 s covers the 1 s life
		// plus the trail. The count rising by exactly one shows the effect is not made twice.
		Seconds(1.3f);
		Assert.Equal(2, Count("Spark(Clone)"));
	}

	[Fact]
	public void J22_HitsDamageAndBouncesEndTheBulletAfterItsLimit()
	{
		GameObject prefab = Weapon("Bullet");
		prefab.AddComponent<Collider>();
		prefab.GetComponent<BulletScript>().damage = 2f;
		HealthScript target = Target("Target", new Vector3(0f, 5f, 0f), 5f);
		BulletScript bullet = Fire(prefab, Creator(Vector3.zero, Vector3.zero));
		Frames(1);
		// Damage 2 against health 5 leaves 3, and the bullet is gone by the next frame.
		Host.Collide(bullet.gameObject, target.gameObject, Vector3.zero);
		Assert.Equal(3f, target.health);
		Frames(1);
		Assert.True(bullet == null);

		// With two bounces allowed, two wall hits leave the bullet alive and the third ends it.
		prefab.GetComponent<BulletScript>().lifeMaxBounces = 2;
		GameObject wall = Make("Wall");
		wall.AddComponent<Collider>();
		BulletScript bouncer = Fire(prefab, Creator(Vector3.zero, Vector3.zero));
		Frames(1);
		Host.Collide(bouncer.gameObject, wall, Vector3.zero);
		Host.Collide(bouncer.gameObject, wall, Vector3.zero);
		Frames(1);
		Assert.True(bouncer != null);
		Host.Collide(bouncer.gameObject, wall, Vector3.zero);
		Frames(1);
		Assert.True(bouncer == null);

		BulletScript sunk = Fire(prefab, Creator(Vector3.zero, Vector3.zero));
		// Water ends the bullet on its first hit, even though the prefab still allows two bounces.
		wall.layer = LayerMask.NameToLayer("Water");
		Frames(1);
		Host.Collide(sunk.gameObject, wall, Vector3.zero);
		Frames(1);
		Assert.True(sunk == null);
	}

	private static AITurretScript Turret(string name, Vector3 position)
	{
		GameObject turret = Make(name);
		turret.transform.position = position;
		turret.AddComponent<Collider>();
		turret.AddComponent<Animation>();
		return turret.AddComponent<AITurretScript>();
	}

	/// <summary>
	/// Angle between a velocity and the +y axis in degrees: 0 for straight up, 90 for along x. It
	/// does not tell left from right, so the test checks the sign of x separately.
	/// </summary>
	private static float Heading(Vector3 velocity) { return Mathf.Acos(velocity.y / velocity.magnitude) * Mathf.Rad2Deg; }

	[Fact]
	public void J23_AMissileTurnsTowardATargetInRangeAtItsTurnRate()
	{
		// Enemy placed at x 10 and kept from attacking the player, so only the missile's steering
		// matters.
		Turret("Enemy", new Vector3(10f, 0f, 0f)).canAttackPlayer = false;
		GameObject prefab = Weapon("Missile");
		BulletScript missileScript = prefab.GetComponent<BulletScript>();
		missileScript.isHomingMissile = true;
		missileScript.homingTurnDegreesPerSecond = 60f;
		missileScript.homingMaxRange = 20f;
		missileScript.speed = 1f;
		Frames(1);
		BulletScript missile = Fire(prefab, Creator(Vector3.zero, Vector3.zero));
		Seconds(0.5f);
		Assert.True(missile.rigidbody.velocity.x > 0f);
		// Turning at 60 degrees per second for 0.5 s gives a 30 degree heading, and x is positive
		// because the enemy lies at +x.
		Assert.Equal(30f, Heading(missile.rigidbody.velocity), 0);

		missileScript.homingMaxRange = 5f;
		BulletScript far = Fire(prefab, Creator(Vector3.zero, Vector3.zero));
		Seconds(0.5f);
		// With the range cut to 5, the enemy 10 away is out of reach, so the missile keeps flying
		// straight up.
		Assert.Equal(0f, far.rigidbody.velocity.x, 4);
	}

	/// <summary>
	/// Builds a beam prefab with two children: a charge-up effect of 16 cells at 10 fps, which is
	/// 1.6 seconds, and a body named beam1 placed 5 up, level with the targets the beam tests put
	/// at y 5.
	/// </summary>
	private static GameObject Beam()
	{
		GameObject prefab = Weapon("Beam");
		BulletScript beam = prefab.GetComponent<BulletScript>();
		beam.isBeam = true;
		beam.damage = 4f;
		beam.beamMaxRange = 10f;
		GameObject chargeUp = Make("beam_charge_up", prefab.transform);
		chargeUp.AddComponent<MeshRenderer>();
		AnimatedTextureExtendedUV effect = chargeUp.AddComponent<AnimatedTextureExtendedUV>();
		effect.totalCells = 16;
		effect.fps = 10;
		Make("beam1", prefab.transform).transform.position = new Vector3(0f, 5f, 0f);
		return prefab;
	}

	[Fact]
	public void J24_ABeamChargesThenFiresAndDealsItsDamageOverTheFiringTime()
	{
		HealthScript target = Target("Target", new Vector3(0f, 5f, 0f), 10f);
		BulletScript beam = Fire(Beam(), Creator(Vector3.zero, Vector3.zero), false);
		GameObject body = beam.transform.Find("beam1").gameObject;
		// At 1.9 s the beam is still charging, with its body hidden and no damage dealt. By 2.9 s
		// the body shows, and 1.2 s more brings health from 10 to 6, the full 4 damage spread over
		// the firing time; two frames later the beam has removed itself.
		Seconds(1.9f);
		Assert.False(body.active);
		Assert.Equal(10f, target.health);
		Seconds(1f);
		Assert.True(body.active);
		Seconds(1.2f);
		Assert.Equal(6f, target.health, 0);
		Frames(2);
		Assert.True(beam == null);
	}

	[Fact]
	public void J24_TheChargeUpEffectShowsForCellsOverFpsSeconds()
	{
		// FireCharge is called on every frame to keep the charge going. The asserts bound when the
		// 16-cell, 10 fps effect switches off.
		BulletScript beam = Fire(Beam(), Creator(Vector3.zero, Vector3.zero));
		GameObject chargeUp = beam.transform.Find("beam_charge_up").gameObject;
		Seconds(0.5f);
		beam.FireCharge();
		Frames(1);
		Assert.True(chargeUp.active);
		for (int i = 0; i < 70; ++i)
		{
			beam.FireCharge();
			Frames(1);
		}
		Assert.True(chargeUp.active);
		for (int i = 0; i < 30; ++i)
		{
			beam.FireCharge();
			Frames(1);
		}
		Assert.False(chargeUp.active);
	}

	[Fact]
	public void J25_ATurretAimsAtThePlayerAndFiresWhenTheLineIsClear()
	{
		PlayerScript player = Ship();
		player.transform.position = new Vector3(5f, 0f, 0f);
		AITurretScript turret = Turret("Turret", Vector3.zero);
		turret.bullet = Weapon("Shot");
		turret.timeBetweenFireSeconds = 1f;
		// The player is 5 along x from the turret, so an up.x of 1 means the turret faces straight
		// at it. One shot per second over 2.5 s gives three shots.
		Seconds(2.5f);
		Assert.Equal(1f, turret.transform.up.x, 3);
		Assert.Equal(3, Count("Shot(Clone)"));

		GameObject wall = Make("Wall");
		// A wall halfway along the line blocks the line check, so two more seconds add no shots.
		wall.transform.position = new Vector3(2.5f, 0f, 0f);
		wall.AddComponent<Collider>();
		Seconds(2f);
		Assert.Equal(3, Count("Shot(Clone)"));

		// Inside a fire zone it fires anyway.
		turret.forceFireInsideFireZone = true;
		GameObject zone = Make("Zone");
		zone.AddComponent<Collider>();
		zone.AddComponent<AIFireZoneScript>();
		Frames(1);
		// Host.TriggerEnter reports the turret's collider entering the fire zone; one frame later
		// exactly one more shot has gone out despite the wall.
		Host.TriggerEnter(zone.collider, turret.collider);
		Frames(1);
		Assert.Equal(4, Count("Shot(Clone)"));
	}

	[Fact]
	public void J25_AHiddenTurretStaysHiddenAndStillUntilItsTriggerAndTheListsFollowIt()
	{
		PlayerScript player = Ship();
		player.transform.position = new Vector3(5f, 0f, 0f);
		AITurretScript turret = Turret("Turret", Vector3.zero);
		turret.bullet = Weapon("Shot");
		turret.gameObject.AddComponent<MeshRenderer>();
		GameObject halo = Make("Glow", turret.transform);
		halo.AddComponent<Halo>();
		turret.hiddenAndPausedUntilThisTriggerActivated = Trigger("Reveal", 1f).gameObject;
		Frames(1);
		// The hidden turret is listed in EnemyList from the first frame, before it is revealed.
		Assert.Single(AITurretScript.EnemyList);
		Assert.False(turret.renderer.enabled);
		Assert.False(halo.active);
		// While hidden it neither fires nor turns: up.x stays 0 although the player is at +x.
		Seconds(0.5f);
		Assert.Equal(0, Count("Shot(Clone)"));
		Assert.Equal(0f, turret.transform.up.x, 3);

		// By 1.5 s in, the Reveal trigger has fired: the renderer and halo come back and the
		// turret shoots once.
		Seconds(1f);
		Assert.True(turret.renderer.enabled);
		Assert.True(halo.active);
		Assert.Equal(1, Count("Shot(Clone)"));

		// Destroying the turret removes it from the static list by the next frame.
		Object.Destroy(turret.gameObject);
		Frames(1);
		Assert.Empty(AITurretScript.EnemyList);
	}

	/// <summary>
	/// Each alien clone carries a score of 100, and its turret won't attack the player; spawns come
	/// 0.5 s apart from (4, 4).
	/// </summary>
	private AISpawnScript Spawner(int numberToSpawn)
	{
		AISpawnScript spawner = Make<AISpawnScript>("Spawner");
		spawner.transform.position = new Vector3(4f, 4f, 0f);
		GameObject ship = Host.Prefab("Alien");
		ship.AddComponent<Animation>();
		ship.AddComponent<Collider>();
		ship.AddComponent<HealthScript>().score = 100;
		AITurretScript turret = ship.AddComponent<AITurretScript>();
		turret.canAttackPlayer = false;
		spawner.ship = ship;
		spawner.numberToSpawn = numberToSpawn;
		spawner.timeBetweenSpawnsFixed = 0.5f;
		return spawner;
	}

	[Fact]
	public void J26_ASpawnerStartsOnTimeSpawnsWithGapsAndRepeats()
	{
		StartGame();
		PlayLevel("Level1");
		AISpawnScript spawner = Spawner(2);
		spawner.triggerLevelStartSeconds = 1f;
		spawner.repeatAfterLastSpawn = true;
		spawner.repeatDelaySeconds = 1f;
		// With a start delay of 1 s there are none at 0.9 s and the first is there at 1.1 s, at
		// the spawner's x of 4; by 1.6 s the second of the wave of two has come.
		Seconds(0.9f);
		Assert.Equal(0, Count("Alien(Clone)"));
		Seconds(0.2f);
		Assert.Equal(1, Count("Alien(Clone)"));
		Assert.Equal(4f, Find("Alien(Clone)").transform.position.x);
		Seconds(0.5f);
		Assert.Equal(2, spawner.TotalShipsSpawned);
		// A repeat waits 1 s after the wave's last spawn, so the third ship appears between 2.5 s
		// and 2.7 s.
		Seconds(0.9f);
		Assert.Equal(2, Count("Alien(Clone)"));
		Seconds(0.2f);
		Assert.Equal(3, Count("Alien(Clone)"));
		Assert.Equal(3, AISpawnScript.TotalShipsSpawnedOnThisLevel);

		// Destroying a clone counts as a deletion both on the spawner and in the level tally.
		Object.Destroy(Find("Alien(Clone)"));
		Frames(1);
		Assert.Equal(1, spawner.TotalShipsDeleted);
		Assert.Equal(1, AISpawnScript.TotalShipsDeletedOnThisLevel);

		// The level tallies are static and reset when the next level loads.
		PlayNextLevel("Level2");
		Assert.Equal(0, AISpawnScript.TotalShipsSpawnedOnThisLevel);
		Assert.Equal(0, AISpawnScript.TotalShipsDeletedOnThisLevel);
	}

	[Fact]
	public void J26_DistanceAndTriggersStartAndStopASpawner()
	{
		PlayerScript player = Ship();
		player.transform.position = new Vector3(20f, 4f, 0f);
		AISpawnScript near = Spawner(5);
		// A player 16 away in x is outside the range of 6, so nothing spawns. Once it is moved to
		// 4 away the spawner starts, and 0.7 s gives one spawn at the start and one 0.5 s later.
		near.triggerPlayerDistance = 6f;
		near.stopSpawningWhenThisTriggerActivated = Trigger("Stop", 1f).gameObject;
		Seconds(0.5f);
		Assert.Equal(0, near.TotalShipsSpawned);
		player.transform.position = new Vector3(8f, 4f, 0f);
		Seconds(0.7f);
		Assert.Equal(2, near.TotalShipsSpawned);
		// The stop trigger has fired by then, so the count stays at 2 of the 5 asked for.
		Seconds(2f);
		Assert.Equal(2, near.TotalShipsSpawned);
	}

	[Fact]
	public void J26_AWaveDestroyedWhollyByThePlayerDropsItsBonus()
	{
		AISpawnScript spawner = Spawner(2);
		spawner.triggerLevelStartSeconds = 0f;
		spawner.powerUpIfAllDestroyedByPlayer = Host.Prefab("Bonus");
		spawner.scoreIfAllDestroyedByPlayer = 500;
		Seconds(0.6f);
		GameObject[] ships = World.objects.FindAll(g => g.name == "Alien(Clone)").ToArray();
		Assert.Equal(2, ships.Length);
		// Both ships die to player damage, and the bonus comes only when the last of them does.
		ships[0].GetComponent<HealthScript>().TakeDamage(5f, true, false);
		Frames(1);
		Assert.Equal(0, Count("Bonus(Clone)"));
		ships[1].GetComponent<HealthScript>().TakeDamage(5f, true, false);
		Frames(1);
		Assert.Equal(1, Count("Bonus(Clone)"));
		// 700 is 100 for each of the two ships plus the wave's 500.
		Assert.Equal(700, ScoreScript.Score);
		Assert.Equal(2, AISpawnScript.TotalShipsDestroyedByPlayerOnThisLevel);
	}

	[Fact]
	public void J27_DamageRegenerationAndDeathWithScoreExplosionAndPowerUpDrop()
	{
		StartGame();
		PlayLevel("Level1");
		HealthScript target = Target("Target", new Vector3(1f, 1f, 0f), 4f);
		target.onlyTakeDamageFromPlayer = true;
		target.healthRechargePerSecond = 1f;
		target.score = 300;
		target.createExplosionWhenDestroyed = Host.Prefab("Boom");
		target.powerUpObject = Host.Prefab("Drop");
		target.powerUpNumberToDestroy = 2;
		HealthScript other = Target("Other", Vector3.zero, 1f);
		other.powerUpObject = target.powerUpObject;
		other.powerUpNumberToDestroy = 2;
		Frames(1);

		// With onlyTakeDamageFromPlayer set, damage not from the player is refused and reported
		// false. Damage from the player lands, taking health from 4 to 2, which is half.
		Assert.False(target.TakeDamage(2f, false, false));
		Assert.True(target.TakeDamage(2f, true, false));
		Assert.Equal(0.5f, target.HealthFraction);
		// Regeneration at 1 per second gives 3 after 1 s and stops at the starting 4 rather than
		// passing it.
		Seconds(1f);
		Assert.Equal(3f, target.health, 1);
		Seconds(2f);
		Assert.Equal(4f, target.health);

		// The two objects share a drop that needs 2 destroyed: the first death leaves none, and
		// the second drops one where that object stood, at x 1.
		other.TakeDamage(1f, true, false);
		Frames(1);
		Assert.True(other == null);
		Assert.Equal(0, Count("Drop(Clone)"));
		// A second lethal hit on an already dead target makes no second explosion or drop.
		target.TakeDamage(5f, true, false);
		target.TakeDamage(5f, true, false);
		Frames(1);
		Assert.True(target == null);
		Assert.Equal(1, Count("Boom(Clone)"));
		Assert.Equal(1, Count("Drop(Clone)"));
		Assert.Equal(1f, Find("Drop(Clone)").transform.position.x);
		Assert.Equal(500, ScoreScript.Score);
		Assert.Equal(0, HealthScript.GetPropTypeRemaining(HealthScript.PropType.None));
		Assert.Equal(2, HealthScript.GetPropTypeDestroyed(HealthScript.PropType.None));

		// A crate left standing counts while the level lasts; loading the next level sets both
		// prop tallies back to zero.
		Target("Crate", Vector3.zero, 1f);
		PlayNextLevel("Level2");
		Assert.Equal(0, HealthScript.GetPropTypeRemaining(HealthScript.PropType.None));
		Assert.Equal(0, HealthScript.GetPropTypeDestroyed(HealthScript.PropType.None));
	}

	[Fact]
	public void J27_CollisionsWithDamageObjectsWaterAndSpeedHurtAsWritten()
	{
		HealthScript target = Target("Target", Vector3.zero, 20f);
		target.collisionDamageAboveThisSpeed = 5f;
		target.collisionDamageSpeedScalar = 2f;
		target.collisionDamageMaximumDamage = 5f;
		target.collisionMinimumHealthFromDamage = 12f;
		GameObject rock = Make("Rock");
		rock.AddComponent<Collider>();
		Frames(1);

		// Speed 4 is below the threshold of 5 and does nothing. At speed 8 the damage is capped at
		// 5, giving 15. The next hit would reach 10 but stops at the floor of 12.
		Host.Collide(target.gameObject, rock, new Vector3(4f, 0f, 0f));
		Assert.Equal(20f, target.health);
		Host.Collide(target.gameObject, rock, new Vector3(8f, 0f, 0f));
		Assert.Equal(15f, target.health);
		Host.Collide(target.gameObject, rock, new Vector3(8f, 0f, 0f));
		Assert.Equal(12f, target.health);

		// A CollisionDamageScript deals its 3 on contact whatever the speed, and the floor of 12
		// does not hold it back, leaving 9.
		rock.AddComponent<CollisionDamageScript>().damageToCause = 3f;
		Host.Collide(target.gameObject, rock, Vector3.zero);
		Assert.Equal(9f, target.health);

		GameObject sea = Make("Sea");
		sea.AddComponent<Collider>();
		sea.layer = LayerMask.NameToLayer("Water");
		// Touching an object on the Water layer destroys the target by the next frame.
		Host.Collide(target.gameObject, sea, Vector3.zero);
		Frames(1);
		Assert.True(target == null);
	}

	[Fact]
	public void J28_TheHealthBarFollowsHealthAndSitsOverItsObject()
	{
		GameObject bar = Host.Prefab("Bar");
		bar.AddComponent<GUITexture>().pixelInset = new Rect(-50f, 20f, 100f, 10f);
		bar.AddComponent<HealthBarScript>();
		HealthScript target = Target("Target", new Vector3(8f, 5f, 0f), 4f);
		target.healthBar = bar;
		Frames(2);
		GameObject shown = Find("Bar(Clone)");
		// The bar is 100 pixels wide at full health and shrinks to 75 at 3 of 4.
		Assert.Equal(100f, shown.guiTexture.pixelInset.width);
		target.TakeDamage(1f, false, false);
		Frames(1);
		Assert.Equal(75f, shown.guiTexture.pixelInset.width, 3);
		Assert.Equal(0.75f, shown.transform.position.y, 3);
		Assert.Equal(0.75f, shown.transform.position.x, 3);

		// The bar's clone goes away once its target is destroyed.
		Object.Destroy(target.gameObject);
		Frames(2);
		Assert.True(shown == null);
	}

	[Fact]
	public void J29_APowerUpPicksItsTypeAndIsCollectedWithinReach()
	{
		PlayerScript player = Ship();
		PowerUpScript powerUp = Make<PowerUpScript>("Power up");
		powerUp.transform.position = new Vector3(5f, 0f, 0f);
		powerUp.randomAllowed2 = PowerUpScript.PowerUpType.missile;
		powerUp.randomAllowed2Fraction = 0.5f;
		powerUp.pickUpDistance = 2f;
		Frames(2);
		// From these settings the test expects missile to be picked within two frames.
		Assert.Equal(PowerUpScript.PowerUpType.missile, powerUp.powerUpType);
		Assert.True(powerUp != null);

		// At 1.5 away the player is inside the pickup distance of 2, where 5 was outside. The
		// power-up is collected, counted and removed from the static list.
		player.transform.position = new Vector3(3.5f, 0f, 0f);
		Frames(2);
		Assert.True(powerUp == null);
		Assert.Equal(0.5f, PlayerScript.GetPowerUpFraction(PowerUpScript.PowerUpType.missile));
		Assert.Equal(1, PowerUpScript.NumCollectedTotal);
		Assert.Equal(1, PowerUpScript.NumCollectedMissile);
		Assert.Empty(PowerUpScript.PowerUpList);
	}
}
