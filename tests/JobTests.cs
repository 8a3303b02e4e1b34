/*
 * Plays the example's scenes frame by frame, one test a job. Each test builds a scene through
 * Play's Begin, PressX or StartGame, holds keys with Frames or Until, then reads object names,
 * Text contents and the printed log. The expected values take a frame as 1/60 s, so 60 frames make
 * one second. Tests that listen to the game's static events add a handler before starting and
 * remove it again later in the same test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test a job, played through the game scene as the example builds it.</summary>
public class JobTests : Play
{
	[Fact]
	public void IntroFadesInAndOutThenLoadsTheGameScene()
	{
		// Scene 0 is the intro; 300 frames are 5 s, long enough for the 0.8 s fade in, the fade
		// out and the load of scene 1 that the asserts look for.
		Begin(0);
		Frames(300);
		Assert.Contains("fade in from RGBA(0.00, 0.00, 0.00, 1.00) starts, 0.8 s", log);
		Assert.Contains("fade out to RGBA(0.00, 0.00, 0.00, 1.00) ends", log);
		Assert.Equal(1, Application.loadedLevel);
		Assert.NotNull(GameObject.Find("PlayerShip"));
	}

	[Fact]
	public void XOnTheTitleStartsLevelZeroWithWarpThemeAndDemotivator()
	{
		Begin(1);
		// Two frames let the title appear before X is held for a single frame, which GetKeyDown
		// sees as a fresh press.
		Frames(2);
		Assert.Equal("FATAL FLIGHT", Text("CenterText"));
		Frames(1, KeyCode.X);
		GameManager game = Find<GameManager>();
		Assert.Equal(0, game.currentLvl);
		Assert.Equal(new[] { "sound bkg1: alarm", "sound bkg2: warp", "sound bkg1: theme" }, log.FindAll(l => l.StartsWith("sound")));
		Assert.Equal(game.levels[0].demotivator, Text("CenterText"));
		Assert.Equal(game.levels[0].demotivator, Text("CenterTextShadow"));
		Assert.Single(All("Starfield(Clone)"));
	}

	[Fact]
	public void WarpHidesHudAndPanelsAndFreezesTheShipThenGivesThemBack()
	{
		PressX();
		// Up is held through the first second of the warp, yet the ship's height must stay exactly
		// 0, which shows it is frozen.
		Frames(60, KeyCode.UpArrow);
		// active reads the GameObject's own state, so these checks see whether HUD or CenterText
		// itself was switched, not a parent.
		Assert.False(Named("HUD").transform.active);
		Assert.True(Named("CenterText").transform.active);
		Assert.All(Scroll.panels, p => Assert.False(p.renderer.enabled));
		Assert.Equal(0f, Ship.position.y);
		// 230 more frames reach 290 after the press, past the 280 frames that StartGame waits for
		// the warp to end.
		Frames(230);
		Assert.True(Named("HUD").transform.active);
		Assert.False(Named("CenterText").transform.active);
		Assert.All(Scroll.panels, p => Assert.True(p.renderer.enabled));
		Frames(30, KeyCode.UpArrow);
		Assert.True(Ship.position.y > 0.1f);
	}

	[Fact]
	public void ArrowsMoveTheMarkerWithinItsBoundsTheShipFollowsAndZRolls()
	{
		StartGame();
		Frames(120, KeyCode.RightArrow, KeyCode.UpArrow);
		Transform marker = Named("Targeter").transform;
		// Two seconds of right and up pin the marker at its bounds, x 2 and y 3, at depth 10.
		Assert.Equal(new Vector3(2f, 3f, 10f), marker.position);
		Assert.True(Ship.position.x > 1.5f && Ship.position.y > 2f);
		// The bounds go with the movement reference.
		Named("MoveRef").transform.position = new Vector3(4f, 0f, 0f);
		Frames(150, KeyCode.RightArrow);
		// With the reference at x 4, the right bound moves from 2 to 4 + 2 = 6.
		Assert.Equal(6f, marker.position.x);
		Transform model = Named("Model").transform;
		Frames(60, KeyCode.Z);
		// 90 degrees a second about z: up turns to -x.
		Assert.InRange((model.localRotation * Vector3.up).x, -1.01f, -0.99f);
	}

	[Fact]
	public void SpaceFiresAShotFromEachMuzzleThatFliesForwardAndEnds()
	{
		StartGame();
		Frames(1, KeyCode.Space);
		List<GameObject> shots = All("PlayerShot(Clone)");
		Assert.Equal(2, shots.Count);
		Assert.Equal(Named("MuzzleL").transform.position, shots[0].transform.position);
		Assert.Equal(Named("MuzzleR").transform.position, shots[1].transform.position);
		Assert.Contains("sound sfx2: shot", log);
		Frames(10);
		Assert.True(shots[0].transform.position.z > 8f);
		Frames(81);
		// 92 frames after the press both shots are destroyed; == null is true for a destroyed
		// object, so the kept references can still be checked.
		Assert.True(shots[0] == null && shots[1] == null);
	}

	[Fact]
	public void ARecycledPanelIsFilledFromASectionMadeWithTheLevelsOdds()
	{
		List<List<Block>> sections = new List<List<Block>>();
		// Each section is copied when raised, so later changes to the passed list do not alter
		// what the test kept.
		LevelGenerator.GenerateSectionHandler keep = s => sections.Add(new List<Block>(s));
		LevelGenerator.NewSection += keep;
		StartGame();
		Assert.True(Until(() => sections.Count > 0 && sections[sections.Count - 1].Count > 0, 600));
		LevelGenerator.NewSection -= keep;
		List<Block> section = sections[sections.Count - 1];
		List<string> spawned = new List<string>();
		foreach (Transform child in Array.Find(Scroll.panels, p => p.localPosition.z == 40f))
		{
			spawned.Add(child.name);
		}
		// One Ledge per ledge block and five Coin objects per coin block: a section with 2 coin
		// blocks gives 10 coins.
		Assert.Equal(section.FindAll(b => b.bottom == LvlProp.Ledge).Count, spawned.FindAll(n => n == "Ledge(Clone)").Count);
		Assert.Equal(5 * section.FindAll(b => b.bottom == LvlProp.Coin).Count, spawned.FindAll(n => n == "Coin(Clone)").Count);
		// Level 0 gives no odds to tracking shooters or aiming turrets.
		Assert.DoesNotContain(sections.SelectMany(s => s), b => b.enemy == EnemyType.FlyingTrackShoot || b.enemy == EnemyType.TurretAim);
	}

	[Fact]
	public void APlayerShotKillsAnEnemyAddsItsPointsAndSpawnsAnExplosion()
	{
		List<int> points = new List<int>();
		EnemyBase.EnemyDiedHandler died = points.Add;
		EnemyBase.EnemyDied += died;
		StartGame();
		// Up to 60 rounds of one Space frame and nine idle frames, 600 frames in all, stopping at
		// the first kill.
		for (int i = 0; i < 60 && points.Count == 0; i++)
		{
			Frames(1, KeyCode.Space);
			Frames(9);
		}
		EnemyBase.EnemyDied -= died;
		// The first kill is worth 100, and the score shows the sum padded to seven digits: two
		// kills give 0000200.
		Assert.Equal(100, points[0]);
		Assert.Equal((100 * points.Count).ToString("D7"), Text("Score"));
		Assert.NotEmpty(All("Explosion(Clone)"));
	}

	[Fact]
	public void EnemiesMoveFlyerForwardShooterVolleysTrackerFollowsTurretAims()
	{
		StartGame();
		GameObject flyer = Spawn(Scroll.flyingEnemy, new Vector3(6, 0, 40));
		GameObject shooter = Spawn(Scroll.flyingShootEnemy, new Vector3(-6, 0, 40));
		GameObject tracker = Spawn(Scroll.flyingTrackShootEnemy, new Vector3(3, 2, 40));
		GameObject turret = Spawn(Scroll.turretAimEnemy, new Vector3(0, -5, 40));
		Frames(60);
		// After one second the flyer is near z 37, about 3 units closer than where it spawned.
		Assert.InRange(flyer.transform.position.z, 36.9f, 37.1f);
		Assert.NotEmpty(Engine.objects.FindAll(g => g.name == "EnemyShot(Clone)" && g.transform.parent == shooter.transform));
		Assert.True(Math.Abs(tracker.transform.position.x) < 0.3f && Math.Abs(tracker.transform.position.y) < 0.3f);
		Vector3 toShip = Ship.position - turret.transform.position;
		Vector3 facing = turret.transform.rotation * Vector3.forward;
		// Scaling the turret's forward by the distance to the ship and comparing it with the
		// vector to the ship checks the aim to within 0.01.
		Assert.True(Distance(facing * (float)Math.Sqrt(toShip.sqrMagnitude), toShip) < 0.01f);
	}

	[Fact]
	public void ACoinAddsAHundredAndIsGone()
	{
		StartGame();
		GameObject coin = Spawn(Scroll.coinObj, Ship.position);
		Frames(1);
		Assert.Equal("0000100", Text("Score"));
		Assert.Contains("sound sfx2: pickup", log);
		Frames(10);
		Assert.True(coin == null);
	}

	[Fact]
	public void HoldingXScrollsFasterShowsTheLabelBanksPointsAndGrowsTheExhaust()
	{
		StartGame();
		ParticleSystem exhaust = Named("Exhaust").GetComponent<ParticleSystem>();
		Transform panel = Scroll.panels[2];
		float z = panel.localPosition.z;
		Frames(1);
		float plain = z - panel.localPosition.z;
		// Two frames of X come before the measured frame, so the boost is in force; that frame
		// must scroll 1.2 times the plain step, to 4 decimal places.
		Frames(2, KeyCode.X);
		z = panel.localPosition.z;
		Frames(1, KeyCode.X);
		Assert.Equal(plain * 1.2f, z - panel.localPosition.z, 4);
		Assert.True(Named("BoostLabel").transform.active);
		Assert.Equal(1.1f, exhaust.startSize, 4);
		Frames(30, KeyCode.X);
		Frames(2);
		Assert.NotEqual("0000000", Text("Score"));
		Assert.Equal(0.5f, exhaust.startSize);
	}

	[Fact]
	public void FlyingBelowMinusTwoBanksTwentyAFrameWhenTheStreakEnds()
	{
		int lowFrames = 0;
		PlayerController.LowAltBonusHandler count = () => lowFrames++;
		PlayerController.LowAltBonus += count;
		StartGame();
		Assert.True(Until(() => Ship.position.y < -2f, 300, KeyCode.DownArrow));
		Frames(30, KeyCode.DownArrow);
		Assert.Equal("0000000", Text("Score"));
		// Climbing back above -2 ends the streak; two frames later the score is 20 per counted
		// frame, so 45 frames give 0000900 and LowAltPoints shows 900.
		Assert.True(Until(() => Ship.position.y > -2f, 300, KeyCode.UpArrow));
		Frames(2);
		PlayerController.LowAltBonus -= count;
		Assert.Equal((20 * lowFrames).ToString("D7"), Text("Score"));
		Assert.Equal((20 * lowFrames).ToString(), Text("LowAltPoints"));
	}

	[Fact]
	public void TheNearestEnemyInTheAimVolumeGetsReticuleLineAndShooter()
	{
		StartGame();
		Spawn(Scroll.turretEnemy, new Vector3(3, 0, 40));
		GameObject near = Spawn(Scroll.turretEnemy, new Vector3(3, 0, 20));
		Frames(2);
		Assert.Equal(near.transform.position, Named("Reticule").transform.position);
		Assert.True(Named("Reticule").GetComponent<Renderer>().enabled);
		Assert.True(Named("AimLine").GetComponent<LineRenderer>().enabled);
		Transform gun = Named("Gun").transform;
		Vector3 toNear = near.transform.position - gun.position;
		Assert.True(Distance(gun.rotation * Vector3.forward * (float)Math.Sqrt(toNear.sqrMagnitude), toNear) < 0.01f);
	}

	[Fact]
	public void AClearedLevelBringsTheNextOnesColoursSpeedAndLineAndTheLastWrapsToZero()
	{
		List<int> phases = new List<int>();
		GameManager.NextPhaseHandler seen = (l, n) => phases.Add(n);
		GameManager.NextPhase += seen;
		// Level 0's length is set to 0 before the press, so the next phase begins within the wait.
		StartGame(-1, g => g.levels[0].length = 0);
		Assert.True(Until(() => phases.Contains(1), 600));
		GameManager game = Find<GameManager>();
		Assert.Equal(game.levels[1].palette.outline, game.obstacleOutlines.color);
		Assert.Equal(game.levels[1].palette.flat, game.obstacleFlatColor.color);
		Assert.Equal(game.levels[1].demotivator, Text("CenterText"));
		Transform panel = Scroll.panels[2];
		float z = panel.localPosition.z;
		Frames(1);
		// One frame moves panel 2 by level 1's speed over 60: a speed of 30 gives 0.5 a frame.
		Assert.Equal(game.levels[1].speed / 60f, z - panel.localPosition.z, 4);

		phases.Clear();
		// A second run starts at level 5 with level 6 made empty and fast, so phases 6 and then 0
		// are expected within 600 frames.
		StartGame(5, g => { g.levels[6].length = 0; g.levels[6].speed = 40f; });
		Assert.True(Until(() => phases.Count == 2, 600));
		GameManager.NextPhase -= seen;
		Assert.Equal(new[] { 6, 0 }, phases);
	}

	[Fact]
	public void TheBossFiresBlinksAndDiesAfterTwoShotsOnEachHitbox()
	{
		List<bool> deaths = new List<bool>();
		BossController.BossDiedHandler seen = deaths.Add;
		BossController.BossDied += seen;
		StartGame(5);
		Assert.True(Until(() => All("Laser(Clone)").Count > 0, 600));
		WaitForTheEyeToOpen();
		Frames(1, KeyCode.Space);
		Frames(60);
		Assert.Equal(1, BossHitbox.Count);
		Frames(1, KeyCode.Space);
		Frames(60);
		BossController.BossDied -= seen;
		// BossDied carries true for a kill, against false when the boss is reached in the next
		// test; the kill scores 20000.
		Assert.Equal(new[] { true }, deaths);
		Assert.Equal("0020000", Text("Score"));
		Assert.True(Until(() => Text("CenterText") == "you can't win", 600));
		Assert.Equal(0, Find<GameManager>().currentLvl);
	}

	[Fact]
	public void ReachingTheBossGivesTenThousandTheDiveAndTheEndTitle()
	{
		List<bool> deaths = new List<bool>();
		BossController.BossDiedHandler seen = deaths.Add;
		BossController.BossDied += seen;
		StartGame(5);
		// Up is held until the marker is above 1.5, then no keys for up to 2400 frames, 40 s,
		// until BossDied is raised.
		Assert.True(Until(() => Named("Targeter").transform.position.y > 1.5f, 120, KeyCode.UpArrow));
		Assert.True(Until(() => deaths.Count > 0, 2400));
		BossController.BossDied -= seen;
		Assert.Equal(new[] { false }, deaths);
		Assert.Equal("0010000", Text("Score"));
		// The dive: the marker goes onto the boss, which closes on the ship.
		Frames(60);
		Transform boss = GameObject.Find("boss").transform;
		Assert.Equal(boss.position.y, Named("Targeter").transform.position.y);
		Assert.True(Distance(boss.position, new Vector3(Ship.position.x, Ship.position.y, boss.position.z)) < 0.1f);
		Assert.True(Until(() => Text("FinalScoreTitle") == "YOU DIED WELL", 600));
		Assert.True(Named("GameOver").transform.active);
		// FinalPoints shows the score without padding: 10000, not 0010000.
		Assert.Equal("10000", Text("FinalPoints"));
	}

	[Fact]
	public void ACrashEndsTheGameClearsTheWorldAndXReloads()
	{
		StartGame();
		Frames(240);
		Crash();
		Assert.True(Named("GameOver").transform.active);
		// int.Parse drops the padding, so a score of 0000340 must show as 340.
		Assert.Equal(int.Parse(Text("Score")).ToString(), Text("FinalPoints"));
		Transform panel = Scroll.panels[2];
		float z = panel.localPosition.z;
		Frames(1);
		// One frame after the crash the panel moves less than 0.0001: scrolling has stopped.
		Assert.InRange(z - panel.localPosition.z, 0f, 0.0001f);
		Assert.All(Scroll.panels, p => Assert.Empty(Engine.objects.FindAll(g => g.transform.parent == p)));
		Assert.Empty(Engine.objects.FindAll(g => g.CompareTag("Enemy")));
		// X on one frame, then one more frame for the end-of-frame load, brings back the title
		// with no level chosen (-1).
		Frames(1, KeyCode.X);
		Frames(1);
		Assert.Equal(-1, Find<GameManager>().currentLvl);
		Assert.Equal("FATAL FLIGHT", Text("CenterText"));
	}

	[Fact]
	public void TheCameraFollowsTheShipAndAShakeLeavesItBackOnItsPath()
	{
		StartGame();
		Transform cam = Named("MainCamera").transform;
		Frames(60, KeyCode.RightArrow);
		Frames(150);
		Assert.True(Ship.position.x > 1.5f);
		Assert.True(Distance(cam.position, Ship.position + new Vector3(0, 2, -9.29f)) < 0.05f);
		Crash();
		Frames(3);
		// Three frames into the crash the shake puts the camera over 0.1 off its path; four
		// seconds later it is back within 0.05.
		Assert.True(Distance(cam.position, Ship.position + new Vector3(0, 2, -9.29f)) > 0.1f);
		Frames(240);
		Assert.True(Distance(cam.position, Ship.position + new Vector3(0, 2, -9.29f)) < 0.05f);
	}
}
