// The two scenes in build order, made in code from the project's own classes, since scene files
// are not written: 0 is the intro, 1 the game with its prefabs. Props are blank placeholders.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Register puts the builders in build order: Intro at index 0 and Game at index 1. Engine.Begin(0)
/// and Application.loadedLevel depend on that order.
/// </summary>
public static class Scenes
{
	/// <summary>GameManager.currentLvl as set in the inspector; -1 starts at level 0.</summary>
	public static int startLevel = -1;

	public static void Register()
	{
		// Clearing first keeps the list at exactly two builders if Register is called again.
		Engine.scenes.Clear();
		Engine.scenes.Add(Intro);
		Engine.scenes.Add(Game);
	}

	static void Intro()
	{
		Make("IntroCamera", null, Vector3.zero).AddComponent<IntroScreen>();
	}

	static GameObject Make(string name, Transform parent, Vector3 position, string tag = "Untagged")
	{
		// The parent is set before localPosition, so the position is relative to the parent; with
		// a null parent it is the world position.
		GameObject g = new GameObject(name);
		g.tag = tag;
		g.transform.parent = parent;
		g.transform.localPosition = position;
		return g;
	}

	static Collider Box(GameObject g, Vector3 size, Vector3 center, bool trigger)
	{
		// The engine's overlap test uses this size and centre: the centre is rotated by the
		// object's rotation, and half of the two sizes summed gives the reach on each axis.
		// isTrigger chooses Enter, Stay and Exit messages over OnCollisionEnter.
		Collider c = g.AddComponent<Collider>();
		c.size = size;
		c.center = center;
		c.isTrigger = trigger;
		return c;
	}

	static T Part<T>(GameObject owner, string name, Vector3 position) where T : Component, new()
	{
		// Part makes a named child of owner at a local position and returns the new component, so
		// callers can set its fields at once.
		return Make(name, owner.transform, position).AddComponent<T>();
	}

	/// <summary>An object that moves along its forward and ends itself: explosions, starfields, shots.</summary>
	static GameObject Mover(string name, float speed, float life)
	{
		GameObject g = Make(name, null, Vector3.zero);
		AutoMove m = g.AddComponent<AutoMove>();
		// A speed of 0 turns movement off, so an explosion stays where it is spawned but still
		// ends after life seconds.
		m.move = speed != 0f;
		m.moveSpeed = new Vector3(0, 0, speed);
		m.destroy = true;
		m.destroyTime = life;
		g.AddComponent<ParticleSystem>();
		// Prefab takes the object out of the running scene, so it only acts once a copy is
		// instantiated.
		return Engine.Prefab(g);
	}

	static GameObject Shot(string name, string tag, float speed, float life, bool player)
	{
		GameObject g = Make(name, null, Vector3.zero, tag);
		Projectile p = g.AddComponent<Projectile>();
		p.isPlayerShot = player;
		p.speed = speed;
		p.lifeTime = life;
		Box(g, new Vector3(0.3f, 0.3f, 1f), Vector3.zero, true);
		// The engine only pairs colliders where at least one side has a Rigidbody. Enemies have
		// none, so player shots carry one to hit them. Enemy shots meet the ship through the
		// ship's own Rigidbody.
		if (player)
		{
			g.AddComponent<Rigidbody>();
		}
		return Engine.Prefab(g);
	}

	static GameObject Prop(string name, Vector3 size, Vector3 center, bool trigger)
	{
		GameObject g = Make(name, null, Vector3.zero);
		g.AddComponent<Renderer>();
		// Props get a renderer and one box collider, and stay prefabs for the scroller to copy.
		Box(g, size, center, trigger);
		return Engine.Prefab(g);
	}

	/// <summary>Enemies face the ship (-z) and shoot from a muzzle ahead of them.</summary>
	static GameObject Enemy<T>(string name, float speed, GameObject shot, GameObject explosion) where T : BasicFlyingEnemy, new()
	{
		GameObject g = Make(name, null, Vector3.zero, "Enemy");
		// Turning 180 degrees about y faces the enemy toward -z, so the muzzle at local z 0.8 ends
		// up on the ship's side of the enemy.
		g.transform.rotation = Quaternion.Euler(0, 180, 0);
		Box(g, new Vector3(1.2f, 1.2f, 1.2f), Vector3.zero, false);
		T e = g.AddComponent<T>();
		e.speed = speed;
		e.projectile = shot;
		e.explosion = explosion;
		// Each enemy has exactly one shooter, and it is a child, so instantiating the enemy remaps
		// the copy's shooter to the copy's own muzzle.
		e.shooters = new[] { Make("Muzzle", g.transform, new Vector3(0, 0, 0.8f)).transform };
		return Engine.Prefab(g);
	}

	static Lvl Level(float r, float g, float b, string line, int length, int rowSkip, float speed, float ceiling, float floor,
		float ledge, float stackLedge, float pineTree, float stackPineTree, float coin,
		float flying, float flyingShoot, float tracker, float turret, float turretAim)
	{
		// The second colour is the first scaled to 40 percent: (0.2, 0.9, 1) gives (0.08, 0.36,
		// 0.4).
		LvlPalette palette = new LvlPalette(new Color(r, g, b, 1f), new Color(r * 0.4f, g * 0.4f, b * 0.4f, 1f));
		// Three arguments are not level parameters. The one after stackLedge is half of ledge
		// (0.15 gives 0.075), the next is fixed at 0, and the one after stackPineTree is fixed at
		// 0.2.
		return new Lvl(palette, line, length, rowSkip, speed, ceiling, floor, ledge, stackLedge, ledge * 0.5f, 0f,
			pineTree, stackPineTree, 0.2f, coin, flying, flyingShoot, tracker, turret, turretAim);
	}

	/// <summary>
	/// Level 2 has no plain flyers or turrets and no stacked ledges, level 3 no bottom pine trees,
	/// level 6 is the boss: no props, a slow scroll and a length it never reaches.
	/// </summary>
	static Lvl[] Levels()
	{
		// Entries are indexed 0 to 6 in this order, and the values follow Level's parameter order.
		// rowSkip is 3 only on level 2, and the speed climbs from 12 to 17 before the boss level's
		// 2.
		return new[] {
			Level(0.2f, 0.9f, 1f, "nobody is coming for you", 6, 2, 12, 0f, 0.1f, 0.15f, 0.2f, 0.3f, 0.2f, 0.06f, 0.08f, 0.03f, 0f, 0.03f, 0f),
			Level(0.4f, 1f, 0.4f, "it gets worse from here", 6, 2, 13, 0.1f, 0.1f, 0.2f, 0.25f, 0.3f, 0.25f, 0.06f, 0.08f, 0.06f, 0.02f, 0.04f, 0.02f),
			Level(1f, 0.8f, 0.2f, "the sky was never yours", 6, 3, 14, 0.1f, 0.1f, 0.2f, 0f, 0.3f, 0.2f, 0.05f, 0f, 0.1f, 0.04f, 0f, 0.05f),
			Level(1f, 0.5f, 0.2f, "even the trees gave up", 6, 2, 15, 0.15f, 0.1f, 0.25f, 0.3f, 0f, 0.3f, 0.05f, 0.1f, 0.08f, 0.03f, 0.05f, 0.04f),
			Level(1f, 0.3f, 0.6f, "your wings are paper", 6, 2, 16, 0.15f, 0.15f, 0.3f, 0.3f, 0.3f, 0.3f, 0.05f, 0.1f, 0.1f, 0.05f, 0.05f, 0.05f),
			Level(0.7f, 0.2f, 1f, "almost there, almost nothing", 6, 2, 17, 0.2f, 0.15f, 0.3f, 0.35f, 0.3f, 0.3f, 0.05f, 0.12f, 0.12f, 0.06f, 0.06f, 0.06f),
			Level(1f, 0.1f, 0.1f, "it has been waiting", 100, 2, 2, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f),
		};
	}

	static Text Label(string name, Transform parent)
	{
		return Make(name, parent, Vector3.zero).AddComponent<Text>();
	}

	static void Game()
	{
		// The shared prefabs are built first because the enemy, player and boss builders below
		// take them as arguments. Enemy shots fly at 8 for 3 seconds, and player shots at 60 for
		// 1.5.
		GameObject explosion = Mover("Explosion", 0f, 1f);
		GameObject enemyShot = Shot("EnemyShot", "HurtPlayer", 8f, 3f, false);
		GameObject playerShot = Shot("PlayerShot", "PlayerShot", 60f, 1.5f, true);

		// The world scrolls toward the ship, which stays near the origin facing +z.
		GameObject ground = Make("Ground", null, Vector3.zero);
		ScrollBack scroll = ground.AddComponent<ScrollBack>();
		// A panel that passes resetDist, two panels behind, goes back to the second-to-last spot.
		scroll.panels = new Transform[4];
		for (int i = 0; i < 4; i++)
		{
			// The four panels sit 20 apart at z 0, 20, 40 and 60, one unit below the ship's plane.
			// 4 × 20 gives the 80-unit jump a recycled panel makes.
			GameObject panel = Make("Panel" + i, ground.transform, new Vector3(0, -4, 20 * i));
			panel.AddComponent<Renderer>();
			scroll.panels[i] = panel.transform;
		}
		scroll.resetDist = -40f;
		GameObject shadow = Make("ShadowPlane", null, new Vector3(0, -4.5f, 0));
		shadow.AddComponent<Renderer>();
		scroll.shadowPlane = shadow.transform;
		// Cells are filled while a panel sits at resetDist, just before it moves 80 ahead.
		scroll.firstGridSpot = Make("GridSpot", null, new Vector3(-1.5f, -4f, -38f)).transform;
		scroll.gridPoint = Engine.Prefab(Make("GridPoint", null, Vector3.zero));
		// Each prop's box centre sits half its height above the base, so it rests on the panel:
		// the ledge is 2.5 tall with centre y 1.25, and the pine tree 3 tall with centre y 1.5. Of
		// the props, only the hoop is a trigger.
		scroll.ledgeObj = Prop("Ledge", new Vector3(0.35f, 2.5f, 1f), new Vector3(0, 1.25f, 0), false);
		scroll.overhangObj = Prop("Overhang", new Vector3(1.5f, 0.6f, 1f), new Vector3(0.6f, 2.7f, 0), false);
		scroll.pineTreeObj = Prop("PineTree", new Vector3(0.35f, 3f, 0.5f), new Vector3(0, 1.5f, 0), false);
		scroll.hoopObj = Prop("Hoop", new Vector3(1.5f, 1.5f, 0.2f), Vector3.zero, true);
		scroll.fullSlitObj = Prop("FullSlit", new Vector3(3.4f, 1f, 0.3f), new Vector3(1.5f, 0, 0), false);
		// The Pickup tag is what Program's status counts as coins, and the trigger box lets the
		// ship's Rigidbody touch it without a solid collision.
		GameObject coin = Make("Coin", null, Vector3.zero, "Pickup");
		coin.AddComponent<Collectible>().type = CollectibleType.coin;
		coin.AddComponent<BloomObject>();
		Box(coin, new Vector3(0.6f, 0.6f, 0.3f), Vector3.zero, true);
		scroll.coinObj = Engine.Prefab(coin);
		scroll.flyingEnemy = Enemy<BasicFlyingEnemy>("FlyingEnemy", 3f, enemyShot, explosion);
		scroll.flyingShootEnemy = Enemy<FlyingShootingEnemy>("FlyingShootEnemy", 2f, enemyShot, explosion);
		// The tracking enemy and both turrets have speed 0. The aiming turret is a plain
		// FlyingShootingEnemy plus AimAtPlayer.
		scroll.flyingTrackShootEnemy = Enemy<FlyingShootTrackingEnemy>("TrackingEnemy", 0f, enemyShot, explosion);
		scroll.turretEnemy = Enemy<FlyingShootingEnemy>("Turret", 0f, enemyShot, explosion);
		scroll.turretAimEnemy = Enemy<FlyingShootingEnemy>("AimingTurret", 0f, enemyShot, explosion);
		scroll.turretAimEnemy.AddComponent<AimAtPlayer>();
		scroll.bossObj = Boss(explosion);

		GameObject generator = Make("Generator", null, Vector3.zero);
		generator.AddComponent<LevelGenerator>();
		generator.AddComponent<LvlGenerator>();

		// The ship: its aim marker, the guns that the auto-aimer turns, and the aim volume ahead.
		Transform moveRef = Make("MoveRef", null, Vector3.zero).transform;
		Transform targeter = Make("Targeter", null, new Vector3(0, 0, 10)).transform;
		// The ship's Rigidbody makes it the body for every collider below it, including the
		// autoAim trigger. Pairs inside one body are skipped, so the aim box never pairs with the
		// ship itself.
		GameObject ship = Make("PlayerShip", null, Vector3.zero, "Player");
		ship.AddComponent<Rigidbody>();
		Box(ship, new Vector3(1f, 0.5f, 1.5f), Vector3.zero, false);
		Transform gun = Make("Gun", ship.transform, new Vector3(0, 0, 0.5f)).transform;
		Shooter shooter = gun.gameObject.AddComponent<Shooter>();
		shooter.positions = new[] { Make("MuzzleL", gun, new Vector3(-0.4f, 0, 0.5f)).transform, Make("MuzzleR", gun, new Vector3(0.4f, 0, 0.5f)).transform };
		shooter.obj = playerShot;
		PlayerController player = ship.AddComponent<PlayerController>();
		player.moveRef = moveRef;
		player.targeter = targeter;
		// Program's status reads this child's localRotation to report the roll.
		player.display = Make("Model", ship.transform, Vector3.zero).transform;
		player.shooter = shooter;
		player.lineOfSight = Make("LineOfSight", null, Vector3.zero).AddComponent<LineRenderer>();
		player.aimLine = Make("AimLine", null, Vector3.zero).AddComponent<LineRenderer>();
		player.explosion = explosion;
		player.maxYDist = 3f;
		player.targetMoveSpeed = 2f;
		ParticleFX fx = ship.AddComponent<ParticleFX>();
		fx.stars = Part<ParticleSystem>(ship, "Stars", Vector3.zero);
		fx.stars.emissionRate = 50f;
		fx.stars.startSize = 0.1f;
		fx.stars.startLifetime = 1f;
		fx.stars.startSpeed = 20f;
		fx.exhaust = Part<ParticleSystem>(ship, "Exhaust", new Vector3(0, 0, -1));
		fx.exhaust.startSize = 0.5f;
		GameObject aim = Make("autoAim", ship.transform, Vector3.zero);
		// The aim volume is centred 27 ahead and 1 below, so it reaches from z 2 to 52 and from y
		// -7 to 5 relative to the ship.
		Box(aim, new Vector3(8f, 12f, 50f), new Vector3(0, -1, 27), true);
		AutoAimer aimer = aim.AddComponent<AutoAimer>();
		aimer.player = ship.transform;
		aimer.shooter = gun;
		GameObject reticule = Make("Reticule", null, Vector3.zero);
		// The reticule's renderer starts disabled.
		reticule.AddComponent<Renderer>().enabled = false;
		aimer.reticule = reticule.transform;
		aimer.aimLine = player.aimLine;

		GameObject cam = Make("MainCamera", null, new Vector3(0, 2, -9.29f));
		MainCam mainCam = cam.AddComponent<MainCam>();
		mainCam.player = ship.transform;
		mainCam.playerTargeter = targeter;
		cam.AddComponent<CameraController>();

		GameManager game = Make("GameManager", null, Vector3.zero).AddComponent<GameManager>();
		game.levels = Levels();
		// Left at -1 unless "--level" was given on the command line.
		game.currentLvl = startLevel;
		game.obstacleOutlines = new Material();
		game.obstacleFlatColor = new Material();
		// The starfields move with negative speeds, so they travel against their forward, starting
		// from the spawner placed 60 ahead.
		game.starfield = Mover("Starfield", -40f, 3f).transform;
		game.starfieldSpawner = Make("StarfieldSpawner", null, new Vector3(0, 0, 60)).transform;
		game.redStars = Mover("RedStars", -20f, 3f);
		Make("Input", null, Vector3.zero).AddComponent<InputController>();

		// Four child audio sources and named empty clips.
		AudioController audio = Make("Audio", null, Vector3.zero).AddComponent<AudioController>();
		audio.bkg1 = Part<AudioSource>(audio.gameObject, "bkg1", Vector3.zero);
		audio.bkg2 = Part<AudioSource>(audio.gameObject, "bkg2", Vector3.zero);
		audio.sfx1 = Part<AudioSource>(audio.gameObject, "sfx1", Vector3.zero);
		audio.sfx2 = Part<AudioSource>(audio.gameObject, "sfx2", Vector3.zero);
		audio.alarm = new AudioClip { name = "alarm" };
		audio.theme = new AudioClip { name = "theme" };
		audio.warp = new AudioClip { name = "warp" };
		audio.shot = new AudioClip { name = "shot" };
		audio.explosion = new AudioClip { name = "explosion" };
		audio.pickup = new AudioClip { name = "pickup" };
		audio.boost = new AudioClip { name = "boost" };

		// The HUD texts are children of Canvas, and Program prints every Text's name and contents
		// when input ends. CenterTextShadow is a child of the centre text and is not assigned to
		// any ScoreManager field.
		Transform canvas = Make("Canvas", null, Vector3.zero).transform;
		ScoreManager score = canvas.gameObject.AddComponent<ScoreManager>();
		score.titleRoot = Make("Title", canvas, Vector3.zero).transform;
		score.hudRoot = Make("HUD", canvas, Vector3.zero).transform;
		score.scoreText = Label("Score", score.hudRoot);
		score.boostLabel = Make("BoostLabel", score.hudRoot, Vector3.zero).transform;
		score.boostText = Label("BoostPoints", score.boostLabel);
		score.lowAltLabel = Make("LowAltLabel", score.hudRoot, Vector3.zero).transform;
		score.lowAltText = Label("LowAltPoints", score.lowAltLabel);
		score.demotivator = Label("CenterText", canvas);
		Label("CenterTextShadow", score.demotivator.transform);
		score.gameOverRoot = Make("GameOver", canvas, Vector3.zero).transform;
		score.finalScoreTitle = Label("FinalScoreTitle", score.gameOverRoot);
		score.endgamePointsText = Label("FinalPoints", score.gameOverRoot);
	}

	/// <summary>
	/// The boss comes slowly at the ship, facing it, with two hit zones one behind the other and
	/// shooters that miss a ship flying level with its centre.
	/// </summary>
	static GameObject Boss(GameObject explosion)
	{
		// The boss prefab starts 70 ahead of the origin, turned to face -z like the enemies.
		GameObject g = Make("Boss", null, new Vector3(0, 0, 70));
		g.transform.rotation = Quaternion.Euler(0, 180, 0);
		AutoMove approach = g.AddComponent<AutoMove>();
		approach.move = true;
		approach.moveSpeed = new Vector3(0, 0, 2);
		BossController boss = g.AddComponent<BossController>();
		// This child is named "boss" in lower case, and that is the name Program's status looks up
		// to print the boss position.
		Make("boss", g.transform, Vector3.zero).AddComponent<Renderer>();
		boss.eyePos = Make("Eye", g.transform, new Vector3(0, 3, 1.5f)).transform;
		boss.eyeballPos = Make("Eyeball", g.transform, new Vector3(0, 3, 2f)).transform;
		boss.eyelidT = Make("EyelidTop", g.transform, new Vector3(0, 3.5f, 1.5f)).transform;
		boss.eyelidB = Make("EyelidBottom", g.transform, new Vector3(0, 2.5f, 1.5f)).transform;
		boss.outerShooters = new Transform[4];
		for (int i = 0; i < 4; i++)
		{
			// The parity of i picks the corner: i=0 is (-4,-2), 1 is (-4,2), 2 is (4,-2) and 3 is
			// (4,2), all one unit in front.
			boss.outerShooters[i] = Part<ParticleSystem>(g, "OuterShooter" + i, new Vector3(i < 2 ? -4 : 4, i % 2 == 0 ? -2 : 2, 1)).transform;
		}
		boss.innerShooters = new[] {
			Part<ParticleSystem>(g, "InnerShooterL", new Vector3(-1.5f, -2.5f, 1)).transform,
			Part<ParticleSystem>(g, "InnerShooterR", new Vector3(1.5f, -2.5f, 1)).transform
		};
		boss.laser = Shot("Laser", "HurtPlayer", 20f, 4f, false);
		boss.explosion = explosion;
		boss.deathExplosion = Mover("DeathExplosion", 0f, 3f);
		// The two trigger hitboxes sit 2 in front of and 2 behind the centre, tagged Enemy. With
		// no Rigidbody on the boss, they only pair with objects that have one, such as player
		// shots or the ship.
		foreach (float z in new[] { 2f, -2f })
		{
			GameObject hitbox = Make("Hitbox", g.transform, new Vector3(0, 0, z), "Enemy");
			Box(hitbox, new Vector3(2f, 2f, 1f), Vector3.zero, true);
			hitbox.AddComponent<BossHitbox>().explosion = explosion;
		}
		// Prefab removes the whole tree, children included, so neither the hitboxes nor the "boss"
		// child are in the scene until a copy is made.
		return Engine.Prefab(g);
	}
}
