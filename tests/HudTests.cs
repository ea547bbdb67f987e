/*
 * Builds small scenes of HUD, talk, radar, sprite, particle, mover and audio objects with the
 * GameTest helpers, steps whole frames or timed seconds, and checks what each script did to its
 * textures, texts, materials, sounds and objects. Each test adds by hand the components a script
 * uses before the first frame runs. Local helpers make a white bar of a given width, a ring of 48
 * numbered segment textures, a count of enabled segments, and a talk board that carries an
 * AudioSource.
 */
using UnityEngine;
using Xunit;

public class HudTests : GameTest
{
	/// <summary>
	/// Every bar starts at inset (10, 10) and is 20 high, so its width is the only value that
	/// differs between bars.
	/// </summary>
	private static GUITexture Bar<T>(string name, float width) where T : Component
	{
		GUITexture bar = Make(name).AddComponent<GUITexture>();
		bar.pixelInset = new Rect(10f, 10f, width, 20f);
		bar.color = Color.white;
		bar.gameObject.AddComponent<T>();
		return bar;
	}

	[Fact]
	public void J35_HealthAndShieldBarsFollowThePlayerAndLowHealthWarns()
	{
		MakeCamera();
		PlayerScript player = Ship();
		GUITexture health = Bar<GUIHealthBar>("Health bar", 200f);
		GUIHealthBar healthBar = health.GetComponent<GUIHealthBar>();
		healthBar.lowHealthFraction = 0.3f;
		healthBar.lowHealthSFX = new AudioClip();
		GUITexture shield = Bar<GUIShieldBar>("Shield bar", 100f);
		health.gameObject.AddComponent<GUIAutoResolution>();
		Frames(1);
		Host.ScreenSize(640, 400);
		player.GetComponent<HealthScript>().TakeDamage(5f, false, false);
		Frames(2);
		// The 50 is a quarter of the 200 set on the bar: health is at half, and the screen was
		// resized after the first frame. The shield bar has no GUIAutoResolution and keeps its
		// 100.
		Assert.Equal(50f, health.pixelInset.width, 3);
		Assert.Equal(100f, shield.pixelInset.width, 3);
		Assert.Empty(AudioSource.playedAtPoint);

		// Health falls to 2 of 10, below the 0.3 fraction. The warning sound plays once and the
		// bar is tinted, with red near 0.5 a quarter second later, and another second brings no
		// second play.
		player.GetComponent<HealthScript>().TakeDamage(3f, false, false);
		Frames(1);
		Assert.Single(AudioSource.playedAtPoint);
		Assert.True(health.color.r < 1f);
		Seconds(0.25f);
		Assert.Equal(0.5f, health.color.r, 1);
		Seconds(1f);
		Assert.Single(AudioSource.playedAtPoint);
	}

	/// <summary>
	/// The segments are named UIseg1 to UIseg48 under a Segments child, and the script is added
	/// last so the segments exist when it first runs.
	/// </summary>
	private static T Ring<T>(string name) where T : GUIRingPercent
	{
		GameObject ring = Make(name);
		Transform group = Make("Segments", ring.transform).transform;
		for (int i = 1; i <= 48; ++i)
		{
			Make("UIseg" + i, group).AddComponent<GUITexture>();
		}
		return ring.AddComponent<T>();
	}

	/// <summary>
	/// GetComponentsInChildren also returns the ring's own components, but the ring object has no
	/// GUITexture, so only enabled segments are counted.
	/// </summary>
	private static int Lit(GUIRingPercent ring)
	{
		int lit = 0;
		foreach (GUITexture segment in ring.GetComponentsInChildren<GUITexture>())
		{
			lit += segment.enabled ? 1 : 0;
		}
		return lit;
	}

	[Fact]
	public void J36_RingGaugesLightTheirSegmentsForTheFraction()
	{
		GUIRingPercent ring = Ring<GUIRingPercent>("Ring");
		// Half of 48 is 24; UIseg24 is lit and UIseg25 is not, so the cut falls at the 24th
		// segment.
		ring.fraction = 0.5f;
		Frames(1);
		Assert.Equal(24, Lit(ring));
		Assert.True(ring.transform.Find("Segments").Find("UIseg24").guiTexture.enabled);
		Assert.False(ring.transform.Find("Segments").Find("UIseg25").guiTexture.enabled);
		ring.fraction = 1f;
		Frames(1);
		Assert.Equal(48, Lit(ring));

		MakeCamera();
		Ship();
		GUIPowerPercent power = Ring<GUIPowerPercent>("Power");
		power.powerType = GUIPowerPercent.PowerType.bullet;
		GUIMinersPercent miners = Ring<GUIMinersPercent>("Miners");
		Frames(1);
		// A bullet power-up of 0.25 lights 12 of the 48 segments on the bullet power ring, while
		// the miners ring, given nothing, stays dark.
		PlayerScript.PowerUp(PowerUpScript.PowerUpType.bullet, 0.25f);
		Frames(1);
		Assert.Equal(12, Lit(power));
		Assert.Equal(0, Lit(miners));
	}

	[Fact]
	public void J37_TheCountdownShowsWholeSecondsAfterItsTriggerThenFinishes()
	{
		GUIText label = Make("Countdown").AddComponent<GUIText>();
		GUICountdownScript countdown = label.gameObject.AddComponent<GUICountdownScript>();
		countdown.countdownTimeSeconds = 2f;
		// The trigger fires one second after its first frame, and the label stays hidden and
		// unfinished until then.
		countdown.triggerOnlyWhenThisTriggerActivated = Trigger("Go", 1f).gameObject;
		Seconds(0.5f);
		Assert.False(label.enabled);
		Assert.False(countdown.CountdownFinished);
		// At 1.2 seconds the label shows 2, the whole seconds left of the 2-second countdown; a
		// second later it shows 1. After another second the label is hidden and CountdownFinished
		// is set.
		Seconds(0.7f);
		Assert.True(label.enabled);
		Assert.Equal("2", label.text);
		Seconds(1f);
		Assert.Equal("1", label.text);
		Seconds(1f);
		Assert.False(label.enabled);
		Assert.True(countdown.CountdownFinished);
	}

	[Fact]
	public void J38_RadarShowsDotsForObjectsInRangeAndDropsThemOutOfRangeOrBehindOverlays()
	{
		MakeCamera();
		PlayerScript player = Ship();
		// With the ship at (10, 10), the turret 5 units to the right gets a dot. The crate 20
		// units up gets none until it is moved to 5 units up.
		player.transform.position = new Vector3(10f, 10f, 0f);
		GUITexture radar = Make("Radar").AddComponent<GUITexture>();
		radar.pixelInset = new Rect(1000f, 0f, 204f, 204f);
		RadarBack back = radar.gameObject.AddComponent<RadarBack>();
		back.radarDot = Host.Prefab("Dot");
		back.radarDot.AddComponent<GUITexture>();
		GameObject turret = Make("Turret");
		turret.transform.position = new Vector3(15f, 10f, 0f);
		turret.AddComponent<Animation>();
		turret.AddComponent<AITurretScript>().canAttackPlayer = false;
		RadarVisibleObject crate = Make<RadarVisibleObject>("Crate");
		crate.transform.position = new Vector3(10f, 30f, 0f);
		Frames(2);
		Assert.Equal(1, Count("Dot(Clone)"));
		GameObject dot = turret.GetComponent<AITurretScript>().RadarDot;
		// The dot is in screen fractions: x 1152 is 50 pixels right of the radar centre at 1102
		// (1000 plus half of 204), and y 102 is the centre height, divided by 1280 and 800.
		Assert.Equal(1152f / 1280f, dot.transform.position.x, 4);
		Assert.Equal(102f / 800f, dot.transform.position.y, 4);

		crate.transform.position = new Vector3(10f, 15f, 0f);
		Frames(2);
		Assert.Equal(2, Count("Dot(Clone)"));
		// Destroying the turret removes its dot within two frames.
		Object.Destroy(turret);
		Frames(2);
		Assert.Equal(1, Count("Dot(Clone)"));

		Make<MenuScript>("Menu");
		Frames(1);
		// While the menu is visible every dot is removed and the radar texture itself is disabled.
		MenuScript.MenuVisible = true;
		Frames(2);
		Assert.Equal(0, Count("Dot(Clone)"));
		Assert.False(radar.enabled);
	}

	[Fact]
	public void J39_AnElementHidesWhileATalkOrAnOverlayIsUp()
	{
		GUIText label = Make("Label").AddComponent<GUIText>();
		label.gameObject.AddComponent<GUIHideWhileTalkActive>();
		GUICustomTalkScript talk = Make("Talk").AddComponent<GUIText>().gameObject.AddComponent<GUICustomTalkScript>();
		talk.text1 = "Hello";
		talk.delay1 = 1f;
		// The talk starts only when its trigger fires at 0.5 seconds, so the label is still shown
		// after two frames.
		talk.triggerOn = Trigger("Talk now", 0.5f).gameObject;
		Frames(2);
		Assert.True(label.enabled);
		Seconds(0.6f);
		Assert.False(label.enabled);
		// Each block after the first still waits its default delay, empty or not.
		Seconds(6f);
		Assert.True(talk.TalkEnded);
		Assert.True(label.enabled);

		Make<CreditsScript>("Credits");
		Frames(1);
		// Visible credits hide the label just as an active talk does.
		CreditsScript.CreditsVisible = true;
		Frames(1);
		Assert.False(label.enabled);
	}

	private static GUICustomTalkScript Talk(string name)
	{
		GUIText board = Make(name).AddComponent<GUIText>();
		board.gameObject.AddComponent<AudioSource>();
		return board.gameObject.AddComponent<GUICustomTalkScript>();
	}

	[Fact]
	public void J40_TalksTypeTheirBlocksQueueAndPauseTheGame()
	{
		// The first talk types text1 after its name prefix, with a 0.1-second letter pause and a
		// sound. The second talk waits hidden in the queue while the first is shown and the game
		// is paused.
		GUICustomTalkScript first = Talk("First");
		first.name1 = "Cmdr: ";
		first.text1 = "go now";
		first.delay1 = 0.5f;
		first.text2 = "Hurry";
		first.clear2 = false;
		first.delay2 = 0f;
		first.letterPause = 0.1f;
		first.sound = new AudioClip();
		first.pauseGameWhileVisible = true;
		GameObject ending = Make("Ending");
		ending.AddComponent<Animation>().AddClip(new AnimationClip { length = 10f }, "close");
		first.briefingAnimationPlayWhenTalkEnded = ending;
		GUICustomTalkScript second = Talk("Second");
		second.text1 = "Next";
		second.delay1 = 10f;
		Frames(1);
		// On the first frame the name appears whole with the first letter of text1, and each
		// 0.1-second frame after that adds one letter.
		Assert.Equal("Cmdr: g", first.guiText.text);
		Assert.True(first.guiText.enabled);
		Assert.False(second.guiText.enabled);
		Assert.True(PlayerScript.Paused);

		Host.Frame(0.1f);
		Assert.Equal("Cmdr: go", first.guiText.text);
		Host.Frame(0.1f);
		Assert.Equal("Cmdr: go n", first.guiText.text);
		Seconds(0.4f);
		Assert.Equal("Cmdr: go now", first.guiText.text);
		Seconds(0.5f);
		Seconds(0.5f);
		// Because clear2 is false, Hurry is added after go now instead of replacing it, once the
		// 0.5-second delay of block 1 has passed.
		Assert.Equal("Cmdr: go nowHurry", first.guiText.text);
		// Blocks 3 to 10 are empty but still wait their default delays.
		Seconds(4.5f);
		// When the talk ends, the ending object's animation is playing and the pause is lifted.
		Assert.True(first.TalkEnded);
		Assert.True(ending.animation.isPlaying);
		Assert.Equal(10, first.audio.oneShots.Count);
		Assert.False(PlayerScript.Paused);

		// The next talk has no sound: its block is typed at once.
		Assert.Equal("Next", second.guiText.text);
		Assert.True(second.guiText.enabled);

		// Closing the briefing also ends a talk still waiting in the queue.
		GUICustomTalkScript third = Talk("Third");
		third.pauseGameWhileVisible = true;
		Frames(1);
		Assert.True(PlayerScript.Paused);
		// Setting the static flag ends the talk still queued, here the second, and lifts the pause
		// that the third talk set.
		GUICustomTalkScript.BriefingCloseAllTalkScriptsWhenEnded = true;
		Frames(1);
		Assert.True(second.TalkEnded);
		Assert.False(PlayerScript.Paused);
	}

	[Fact]
	public void J41_CharacterTalkTypesItsLinesInOrderALetterAtATime()
	{
		GUIText board = Make("Board").AddComponent<GUIText>();
		board.gameObject.AddComponent<AudioSource>();
		GUIcharacterTalk talk = board.gameObject.AddComponent<GUIcharacterTalk>();
		talk.sound = new AudioClip();
		talk.letterPause = 0.1f;
		// The style letters are typed before myText, each 0.1-second step adds a letter and a
		// one-shot, and a longer wait between the two keeps ab on the board through the 0.6-second
		// frame.
		talk.style = "ab";
		talk.myText = "c";
		Host.Frame(0.01f);
		Assert.Equal("a", board.text);
		Host.Frame(0.1f);
		Assert.Equal("ab", board.text);
		Host.Frame(0.1f);
		Host.Frame(0.6f);
		Assert.Equal("ab", board.text);
		Host.Frame(0.1f);
		Assert.Equal("abc", board.text);
		Assert.Equal(3, board.audio.oneShots.Count);
	}

	[Fact]
	public void J41_StationDiagnosticsTypesOnOneStartInFourAfterFifteenSeconds()
	{
		// Seed 7 fixes the random draws, so the count of consoles that start typing is repeatable.
		// Just past 15 seconds, between 5 and 15 of the 40 show B and the rest stay empty.
		Host.Seed(7);
		GUIText[] consoles = new GUIText[40];
		for (int i = 0; i < consoles.Length; ++i)
		{
			consoles[i] = Make("Console").AddComponent<GUIText>();
			consoles[i].gameObject.AddComponent<StationDiagnostics>();
		}
		Host.Frame(0.01f);
		Host.Frame(14.9f);
		Assert.All(consoles, c => Assert.Equal(string.Empty, c.text));
		Host.Frame(0.2f);
		int typing = System.Array.FindAll(consoles, c => c.text == "B").Length;
		Assert.InRange(typing, 5, 15);
		Assert.Equal(40 - typing, System.Array.FindAll(consoles, c => c.text == string.Empty).Length);
	}

	[Fact]
	public void J42_SpriteSheetsStepTheirOffsetOverTheCells()
	{
		GameObject sheet = Make("Sheet");
		sheet.AddComponent<MeshRenderer>();
		AnimatedTextureExtendedUV uv = sheet.AddComponent<AnimatedTextureExtendedUV>();
		// Four cells in a row scale the texture to 0.25 wide. At 10 fps the x offset has reached
		// 0.5 by 0.26 seconds, and playOnceAndDestroy removes the object once the cells have run.
		uv.totalCells = 4;
		uv.fps = 10;
		uv.playOnceAndDestroy = true;
		Host.Frame(0.01f);
		Material material = sheet.renderer.material;
		Assert.Equal(0.25f, material.scales["_MainTex"].x);
		Assert.Equal(0.75f, material.offsets["_MainTex"].y);
		Host.Frame(0.25f);
		Assert.Equal(0.5f, material.offsets["_MainTex"].x);
		Host.Frame(0.2f);
		Assert.True(sheet == null);

		GameObject tiles = Make("Tiles");
		tiles.AddComponent<MeshRenderer>();
		// Left at its defaults, AnimateTiledTexture scales to 0.5 and moves its offset from x 0.5
		// to x 0 with y 0.5 within 0.1 seconds.
		AnimateTiledTexture tiled = tiles.AddComponent<AnimateTiledTexture>();
		Host.Frame(0.01f);
		Assert.Equal(0.5f, tiles.renderer.material.scales["_MainTex"].x);
		Assert.Equal(0.5f, tiles.renderer.material.offsets["_MainTex"].x);
		Host.Frame(0.1f);
		Assert.Equal(0f, tiles.renderer.material.offsets["_MainTex"].x);
		Assert.Equal(0.5f, tiles.renderer.material.offsets["_MainTex"].y);
		Assert.NotNull(tiled);
	}

	[Fact]
	public void J43_ParticlesPreSimulateEndWithTheirSystemAndSoundWhileEmitting()
	{
		GameObject smoke = Make("Smoke");
		ParticleEmitter emitter = smoke.AddComponent<ParticleEmitter>();
		// The emitter is advanced by 0.5 seconds of simulation on its first frame, and
		// soundParticleEmit plays the source's clip while the emitter runs.
		smoke.AddComponent<ParticleEmitterPreSimulateScript>().updateTimeSeconds = 0.5f;
		smoke.AddComponent<AudioSource>().clip = new AudioClip { length = 1f };
		smoke.AddComponent<soundParticleEmit>();
		Frames(1);
		Assert.Equal(0.5f, emitter.simulated, 4);
		Assert.True(smoke.audio.isPlaying);

		GameObject root = Make("Explosion");
		GameObject sparks = Make("Sparks", root.transform);
		sparks.AddComponent<ParticleSystem>().duration = 1f;
		// ParticlesDestroyScript on the child removes the root as well once the system's 1-second
		// duration has passed.
		sparks.AddComponent<ParticlesDestroyScript>();
		Seconds(0.9f);
		Assert.True(root != null);
		Seconds(0.2f);
		Assert.True(root == null);
	}

	[Fact]
	public void J44_MoversTurnScaleAndMoveTheirObjects()
	{
		PolyRotate spinner = Make<PolyRotate>("Spinner");
		spinner.rotateZDegreesPerSecond = 90f;
		ScaleObjects grower = Make<ScaleObjects>("Grower");
		grower.scaleX = 1f;
		grower.TimeBeforeScale = 0.5f;
		TranslateSeaObjects sea = Make<TranslateSeaObjects>("Sea");
		sea.speedX = 2f;
		WavesMove wave = Make<WavesMove>("Wave");
		wave.wavemovementX = 0.01f;
		GUITexture pulse = Make("Pulse").AddComponent<GUITexture>();
		pulse.gameObject.AddComponent<GUIpulseTexture>();
		GUIText scroll = Make("Scroll").AddComponent<GUIText>();
		scroll.transform.position = new Vector3(1f, 0.5f, 0f);
		scroll.gameObject.AddComponent<GUIscrollText>();
		// After one second the spinner's right points up at 90 degrees per second, and the grower,
		// waiting 0.5 seconds, has reached scale 1.5. The sea object has moved 2 units at speedX
		// 2, the pulse is at alpha 1, and the scroll text has moved from x 1 to 0.9.
		Seconds(1f);
		Assert.Equal(1f, spinner.transform.right.y, 2);
		Assert.Equal(1.5f, grower.transform.localScale.x, 1);
		Assert.Equal(2f, sea.transform.position.x, 1);
		Assert.True(wave.transform.position.x > 0.1f);
		Assert.Equal(1f, pulse.color.a, 1);
		Assert.StartsWith("Following the rapid expansion", scroll.text);
		Assert.Equal(0.9f, scroll.transform.position.x, 2);
	}

	[Fact]
	public void J44_FaceCameraTurnsItsObjectToFaceTheCamera()
	{
		GameObject camera = MakeCamera();
		// The camera is rolled 30 degrees about z, so matching both forward and up shows that the
		// sprite copies the whole rotation.
		camera.transform.rotation = Quaternion.AngleAxis(30f, new Vector3(0f, 0f, 1f));
		faceCamera sprite = Make<faceCamera>("Sprite");
		Frames(1);
		Assert.Equal(1f, Vector3.Dot(sprite.transform.forward, camera.transform.forward), 3);
		Assert.Equal(1f, Vector3.Dot(sprite.transform.up, camera.transform.up), 3);
	}

	[Fact]
	public void J45_PistonsPlayTheirClipsAndTheMusicSwitchesWhileItsTriggerIsActive()
	{
		AudioPlay piston = Make<AudioPlay>("Piston");
		piston.gameObject.AddComponent<AudioSource>();
		piston.pistonUp = new AudioClip { length = 1f };
		piston.pistonDown = new AudioClip { length = 1f };
		// Host.Animate raises the named animation event on the script, and each event sets its own
		// clip on the source and plays it.
		Host.Animate(piston, "PistonUp");
		Assert.Same(piston.pistonUp, piston.audio.clip);
		Assert.True(piston.audio.isPlaying);
		Host.Animate(piston, "PistonDown");
		Assert.Same(piston.pistonDown, piston.audio.clip);

		GameObject music = Make("Music");
		AudioClip theme = new AudioClip { length = 60f };
		AudioClip boss = new AudioClip { length = 60f };
		music.AddComponent<AudioSource>().clip = theme;
		// The Low trigger is active at y -1 and not at y 5. The music switches to the boss clip
		// while the trigger is active and back to the theme, still playing, when it is not.
		TriggerScript low = Trigger("Low", 0f);
		low.transform.position = new Vector3(0f, 5f, 0f);
		low.triggerYPositionLessOrEqual = true;
		AudioSourceSwitchScript switcher = music.AddComponent<AudioSourceSwitchScript>();
		switcher.otherMusic = boss;
		switcher.triggerOtherMusicWhenActive = low.gameObject;
		Frames(2);
		Assert.Same(theme, music.audio.clip);
		low.transform.position = new Vector3(0f, -1f, 0f);
		Frames(2);
		Assert.Same(boss, music.audio.clip);
		Assert.True(music.audio.isPlaying);
		low.transform.position = new Vector3(0f, 5f, 0f);
		Frames(2);
		Assert.Same(theme, music.audio.clip);
		Assert.True(music.audio.isPlaying);
	}
}
