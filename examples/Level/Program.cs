// The level host: builds the level as a scene would, runs the frames on the engine stand-in,
// feeds the player's input from standard input and prints what the screen would show.
using System;
using System.IO;
using UnityEngine;

public class Level
{
	/// <summary>
	/// Frame always advances the engine by this step, so n frames move Time.time on by n/60 s.
	/// </summary>
	public const float FrameTime = 1f / 60f;

	public Player player;
	public EnemyScript enemy;
	public LaserScript laser;
	public GameObject floor;
	public PsRecyclerHandler jumpParticles;
	public TextWriter output;
	/// <summary>
	/// Frame prints only when a new report differs from this one, so frames that change nothing
	/// print nothing.
	/// </summary>
	string lastReport;

	// Builds the level: inspector fields are set on inactive objects, which are then activated.
	public static Level Build(TextWriter output = null)
	{
		// Clearing first sends OnDestroy to an earlier level's woken behaviours and drops its
		// objects, coroutines and input, so Build can run again.
		Engine.Clear();
		Level level = new Level { output = output };

		GameObject cameraGO = Make("Main Camera", null, 0f, 0f);
		Camera camera = cameraGO.AddComponent<Camera>();
		camera.orthographicSize = 5f;
		// At 1920 by 1080 the screen centre is (960, 540), where Tap and Swipe touch.
		camera.pixelWidth = 1920;
		camera.pixelHeight = 1080;

		GameObject controllers = Make("Controllers", null, 0f, 0f);
		controllers.AddComponent<GameController>().mainCamera = camera;
		controllers.AddComponent<InputController>();
		controllers.AddComponent<HudController>().hudCamera = camera;
		controllers.AddComponent<BattleController>();

		// The floor's top is at y = -1, from behind the spawn point to the wall at x = 40.
		GameObject floor = level.floor = Make("Floor", null, 17.5f, -1.5f);
		floor.tag = GHConst.TAG_FLOOR_RIGHT;
		// Layer 8 is the only layer in the player's collisionMask (1 << 8 = 256), so the floor and
		// wall stop the player's rays and the layer 9 enemy body does not.
		floor.layer = 8;
		floor.AddComponent<BoxCollider2D>().size = new Vector2(45f, 1f);
		GameObject wall = Make("Wall", null, 40.5f, 2f);
		wall.layer = 8;
		wall.AddComponent<BoxCollider2D>().size = new Vector2(1f, 8f);

		GameObject jumpPool = Make("JumpParticles", null, 0f, 0f);
		level.jumpParticles = jumpPool.AddComponent<PsRecyclerHandler>();
		level.jumpParticles.psPool = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			level.jumpParticles.psPool[i] = Particles("JumpPS" + i, jumpPool.transform, true).gameObject;
			// Starting inactive lets spawnPS pick it as free; once all three are on, it reuses the
			// one used longest ago.
			level.jumpParticles.psPool[i].SetActive(false);
		}

		GameObject laserGO = Make("Laser", null, 6f, -0.5f);
		BoxCollider2D laserTrigger = laserGO.AddComponent<BoxCollider2D>();
		// Physics2D.Raycast skips triggers, so this box never blocks movement; the engine reports
		// overlaps with it as OnTriggerEnter2D.
		laserTrigger.isTrigger = true;
		laserTrigger.size = new Vector2(0.5f, 1f);
		level.laser = laserGO.AddComponent<LaserScript>();
		level.laser.laserLwf = Sprite("LaserLwf", laserGO.transform, "Laser");

		GameObject enemyGO = Make("Enemy", null, 14f, -0.5f);
		level.enemy = enemyGO.AddComponent<EnemyScript>();
		level.enemy.EnemyLwf = Sprite("EnemyLwf", enemyGO.transform, "Enemy");
		// Make takes world positions: under the enemy at (14, -0.5) this bar's local position
		// becomes (0, 1.3).
		level.enemy.HealthBar = Make("HealthBar", enemyGO.transform, 14f, 0.8f);
		level.enemy.HealthBar.transform.localScale = new Vector3(1f, 0.1f, 1f);
		level.enemy.HealthRenderer = level.enemy.HealthBar.AddComponent<MeshRenderer>();
		GameObject obstacle = Make("Obstacle", enemyGO.transform, 14f, -0.5f);
		obstacle.tag = GHConst.TAG_OBSTACLE;
		level.enemy.obstacle = obstacle.AddComponent<BoxCollider2D>();
		level.enemy.obstacle.isTrigger = true;
		level.enemy.obstacle.size = new Vector2(0.5f, 1f);
		GameObject body = Make("EnemyCollider", enemyGO.transform, 14f, -0.5f);
		// Its parent carries EnemyScript, which TriggerScript checks before it records an enemy.
		body.layer = 9;
		level.enemy.enemyCollider = body.AddComponent<BoxCollider2D>();
		level.enemy.explodePS = Particles("ExplodePS", enemyGO.transform, true).gameObject;
		level.enemy.explodePS.SetActive(false);

		GameObject playerGO = Make("Player", null, 0f, -0.5f);
		playerGO.tag = "Player";
		level.player = playerGO.AddComponent<Player>();
		// Build adds neither component, so these calls rely on RequireComponent attributes that
		// AddComponent<Player> follows.
		level.player.playerCollider = playerGO.GetComponent<BoxCollider2D>();
		level.player.playerCollider.size = new Vector2(0.5f, 1f);
		playerGO.GetComponent<Controller2D>().collisionMask = 1 << 8;
		level.player.playerLwf = Sprite("PlayerLwf", playerGO.transform, "Player");
		level.player.playerLwfGO = level.player.playerLwf.gameObject;
		GameObject attack = Make("AttackTrigger", playerGO.transform, 0f, -0.5f);
		BoxCollider2D attackCollider = attack.AddComponent<BoxCollider2D>();
		attackCollider.isTrigger = true;
		// With the player at x = 0 the trigger spans x 0.25 to 1.75; a scale of -1 from
		// TriggerScript flips the offset through lossyScale, giving -1.75 to -0.25.
		attackCollider.offset = new Vector2(1f, 0f);
		attackCollider.size = new Vector2(1.5f, 1f);
		level.player.attackTrigger = attack.AddComponent<TriggerScript>();
		level.player.spawnPS = Particles("SpawnPS", playerGO.transform, true);
		level.player.deathPS = Particles("DeathPS", playerGO.transform, true);
		// The dash lines follow the player and show by their colour, so they aren't switched off.
		level.player.dashFX = Particles("DashFX", playerGO.transform, false);
		level.player.song = playerGO.AddComponent<AudioSource>();
		level.player.jumpPSHandler = level.jumpParticles;

		// Nothing woke while the roots were inactive; each SetActive(true) now calls Awake on the
		// behaviours it brings into the active hierarchy, in this array's order, and Start waits
		// for the first frame.
		foreach (GameObject root in new[] { cameraGO, controllers, floor, wall, jumpPool, laserGO, enemyGO, playerGO })
		{
			root.SetActive(true);
		}
		return level;
	}

	/// <summary>
	/// A root starts inactive so AddComponent can't wake its behaviours before Build fills their
	/// fields; children stay active and follow their root.
	/// </summary>
	static GameObject Make(string name, Transform parent, float x, float y)
	{
		GameObject gameObject = new GameObject(name);
		if (parent == null)
		{
			gameObject.SetActive(false);
		}
		// The parent goes on first, so x and y end up as world coordinates.
		gameObject.transform.parent = parent;
		gameObject.transform.position = new Vector3(x, y, 0f);
		return gameObject;
	}

	static ParticleSystem Particles(string name, Transform parent, bool autoDisable)
	{
		GameObject gameObject = Make(name, parent, parent.position.x, parent.position.y);
		if (autoDisable)
		{
			gameObject.AddComponent<ParticleSystemAutoDisable>();
		}
		return gameObject.AddComponent<ParticleSystem>();
	}

	static LWFSprite Sprite(string name, Transform parent, string folder)
	{
		LWFSprite sprite = Make(name, parent, parent.position.x, parent.position.y).AddComponent<LWFSprite>();
		sprite.animationBytesPath = folder + "/" + folder;
		sprite.animationTextureFolder = folder + "/";
		sprite.animationFlagsPath = folder + "/Flags";
		return sprite;
	}

	// Runs frames of 1/60 s for the given time.
	public void Wait(float seconds)
	{
		// Rounds to the nearest frame: 0.5 s runs 30 frames, while 0.005 s runs none, and so does
		// any negative time.
		int frames = Mathf.FloorToInt(seconds / FrameTime + 0.5f);
		for (int i = 0; i < frames; i++)
		{
			Frame();
		}
	}

	// A short touch in the middle of the screen.
	public void Tap()
	{
		// Input.EndFrame clears touches after each frame, so Began and Ended are each seen by one
		// frame only.
		Input.AddTouch(new Touch(0, new Vector2(960f, 540f), TouchPhase.Began));
		Frame();
		Input.AddTouch(new Touch(0, new Vector2(960f, 540f), TouchPhase.Ended));
		Frame();
	}

	// A touch that moves 40 pixels a frame for six frames.
	public void Swipe(JoyStickDirection direction)
	{
		// None falls to the last branch and swipes right.
		Vector2 step = direction == JoyStickDirection.Up ? new Vector2(0f, 40f) : direction == JoyStickDirection.Down ? new Vector2(0f, -40f)
			: direction == JoyStickDirection.Left ? new Vector2(-40f, 0f) : new Vector2(40f, 0f);
		Vector2 position = new Vector2(960f, 540f);
		Input.AddTouch(new Touch(0, position, TouchPhase.Began));
		Frame();
		// Six steps of 40 end 240 pixels from the centre, at (960, 780) for Up; the whole swipe
		// takes eight frames.
		for (int i = 0; i < 6; i++)
		{
			position = position + step;
			Input.AddTouch(new Touch(0, position, TouchPhase.Moved));
			Frame();
		}
		Input.AddTouch(new Touch(0, position, TouchPhase.Ended));
		Frame();
	}

	public void Key(KeyCode key)
	{
		Input.PressKey(key);
		Frame();
	}

	void Frame()
	{
		Engine.RunFrame(FrameTime);
		if (output == null)
		{
			return;
		}
		// Position and time stay out of the report, so movement alone prints nothing; HP shows
		// only two decimals, so a very small change may not show.
		string report = string.Format("player {0} | enemy {1} HP {2:0.00} | animations {3}, {4}, {5}", player.state, enemy.state, enemy.HP,
			player.playerLwf.currentAnimation, enemy.EnemyLwf.currentAnimation, laser.laserLwf.currentAnimation);
		if (report != lastReport)
		{
			lastReport = report;
			Vector3 position = player.transform.position;
			output.WriteLine("{0,6:0.00}s  {1}  at ({2:0.00}, {3:0.00})", Time.time, report, position.x, position.y);
		}
	}

	// Reads commands, one a line: wait SECONDS, tap, swipe up|down|left|right, key NAME.
	public static void Main()
	{
		Level level = Build(Console.Out);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
			{
				continue;
			}
			switch (words[0])
			{
				case "wait":
					// InvariantCulture reads "0.5" with a dot in any locale; a missing or
					// malformed argument throws out of Main.
					level.Wait(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
					break;
				case "tap":
					level.Tap();
					break;
				case "swipe":
					level.Swipe((JoyStickDirection)Enum.Parse(typeof(JoyStickDirection), words[1], true));
					break;
				case "key":
					level.Key((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
					break;
				default:
					Console.Error.WriteLine("Unknown command: " + line);
					break;
			}
		}
		// After input ends, one more second of frames runs, and any change during it is still
		// printed.
		level.Wait(1f);
	}
}
