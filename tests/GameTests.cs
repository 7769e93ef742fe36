/*
 * Plays the whole game on a prebuilt level. Input is fed in as touches, mouse moves or keys, time
 * advances in fixed frames, and results are checked through object states and the log text that
 * state changes write. RunUntil steps frames until a condition holds, and RunTo, StartFight and
 * ReachBlock build on it to set the player up for running, fighting and blocking. Gestures hooks
 * the static tap and swipe events for one feed. Tests run one at a time because the engine, Input,
 * the controllers' instances, Application.isEditor and Console.Error are shared static state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game on the level that examples/Level builds, input fed through the stand-in's Input.
public class GameTests
{
	/// <summary>
	/// Receives the text Level writes; the regex assertions read it back to check the order of
	/// player states.
	/// </summary>
	StringWriter log = new StringWriter();
	Level level;

	public GameTests()
	{
		level = Level.Build(log);
	}

	Player player { get { return level.player; } }
	EnemyScript enemy { get { return level.enemy; } }

	bool RunUntil(Func<bool> condition, float seconds = 3f)
	{
		// Steps at most seconds×60 frames (180 for the default 3 s) and stops once the condition
		// holds. The last call reports whether it held, so a timeout gives false rather than
		// throwing.
		for (int i = 0; i < seconds * 60 && !condition(); i++)
		{
			level.Wait(Level.FrameTime);
		}
		return condition();
	}

	void RunTo(float x)
	{
		Assert.True(RunUntil(() => player.state == Player.State.Run));
		// Moves the running player to x at ground height (-0.5, asserted in the spawn test), then
		// waits 0.05 s so the move settles before the caller's input.
		player.transform.position = new Vector3(x, -0.5f, 0f);
		level.Wait(0.05f);
	}

	void StartFight()
	{
		// Once the player passes x 9, a right swipe starts a dash, which must turn into the fight
		// within one second.
		Assert.True(RunUntil(() => player.transform.position.x > 9f));
		level.Swipe(JoyStickDirection.Right);
		Assert.True(RunUntil(() => player.state == Player.State.Fight, 1f));
	}

	void ReachBlock()
	{
		StartFight();
		// Taps every 0.25 s, at most 10 times, until the enemy blocks; the assertion fails the
		// test if it never does.
		for (int i = 0; i < 10 && enemy.state != EnemyScript.State.Blocking; i++)
		{
			level.Tap();
			level.Wait(0.25f);
		}
		Assert.Equal(EnemyScript.State.Blocking, enemy.state);
	}

	List<string> Gestures(Action feed)
	{
		List<string> seen = new List<string>();
		Action tap = () => seen.Add("Tap");
		Action<JoyStickDirection> swipe = d => seen.Add(d.ToString());
		GameController.TapDelegate += tap;
		GameController.SwipeDelegate += swipe;
		// Removing the handlers in finally means a failing feed leaves no subscribers on the
		// static events for later tests.
		try
		{
			feed();
		}
		finally
		{
			GameController.TapDelegate -= tap;
			GameController.SwipeDelegate -= swipe;
		}
		return seen;
	}

	void MouseSwipe()
	{
		// The mouse starts at screen centre and moves 40 px up on each of 6 held frames, 240 px in
		// all. It is then released, with one more frame to finish the gesture.
		Input.mousePosition = new Vector3(960f, 540f);
		Input.SetMouseButton(true);
		for (int i = 0; i < 6; i++)
		{
			level.Wait(Level.FrameTime);
			Input.mousePosition = Input.mousePosition + new Vector3(0f, 40f);
		}
		Input.SetMouseButton(false);
		level.Wait(Level.FrameTime);
	}

	[Fact]
	public void TouchesMakeTapsAndSwipesWithTheirDirection()
	{
		Assert.Equal(new[] { "Tap", "Left", "Down" }, Gestures(() =>
		{
			level.Tap();
			level.Swipe(JoyStickDirection.Left);
			level.Swipe(JoyStickDirection.Down);
		}));
	}

	[Fact]
	public void MouseCountsAsTheLastFingerOnlyInTheEditor()
	{
		// Outside the editor the mouse yields no gesture. The level is then rebuilt with the
		// editor flag on, and the finally resets the static flag.
		Assert.Empty(Gestures(MouseSwipe));
		Application.isEditor = true;
		try
		{
			level = Level.Build();
			Assert.Equal(new[] { "Up" }, Gestures(MouseSwipe));
		}
		finally
		{
			Application.isEditor = false;
		}
	}

	[Fact]
	public void SwipeDirectionCountsExactly45DegreesAsHorizontal()
	{
		// (1, 1) lies exactly at 45 degrees and reads as horizontal; (0.5, -1) is steeper, so it
		// reads as Down.
		Assert.Equal(JoyStickDirection.Right, InputController.SwipeToDirection(new Vector2(0f, 0f), new Vector2(1f, 1f)));
		Assert.Equal(JoyStickDirection.Left, InputController.SwipeToDirection(new Vector2(0f, 0f), new Vector2(-1f, -1f)));
		Assert.Equal(JoyStickDirection.Up, InputController.SwipeToDirection(new Vector2(0f, 0f), new Vector2(0f, 1f)));
		Assert.Equal(JoyStickDirection.Down, InputController.SwipeToDirection(new Vector2(0f, 0f), new Vector2(0.5f, -1f)));
	}

	[Fact]
	public void TouchHeldPastTapTimeGivesNoTapAndALongOrSlowSwipeGivesOneSwipe()
	{
		Assert.Empty(Gestures(() =>
		{
			Input.AddTouch(new Touch(1, new Vector2(100f, 100f), TouchPhase.Began));
			level.Wait(Level.FrameTime);
			// 70 stationary frames hold the touch over a second, so the release gives no tap.
			for (int i = 0; i < 70; i++)
			{
				Input.AddTouch(new Touch(1, new Vector2(100f, 100f), TouchPhase.Stationary));
				level.Wait(Level.FrameTime);
			}
			Input.AddTouch(new Touch(1, new Vector2(100f, 100f), TouchPhase.Ended));
			level.Wait(Level.FrameTime);
		}));
		Assert.Equal(new[] { "Right" }, Gestures(() =>
		{
			Input.AddTouch(new Touch(2, new Vector2(100f, 100f), TouchPhase.Began));
			level.Wait(Level.FrameTime);
			// 20 moves of 40 px make 800 px; the next case moves 10 px a frame, 200 px in all.
			// Each gives exactly one swipe, and each case uses a new finger id so no touch carries
			// over.
			for (int i = 1; i <= 20; i++)
			{
				Input.AddTouch(new Touch(2, new Vector2(100f + 40f * i, 100f), TouchPhase.Moved));
				level.Wait(Level.FrameTime);
			}
		}));
		Assert.Equal(new[] { "Up" }, Gestures(() =>
		{
			Input.AddTouch(new Touch(3, new Vector2(100f, 100f), TouchPhase.Began));
			level.Wait(Level.FrameTime);
			for (int i = 1; i <= 20; i++)
			{
				Input.AddTouch(new Touch(3, new Vector2(100f, 100f + 10f * i), TouchPhase.Moved));
				level.Wait(Level.FrameTime);
			}
		}));
	}

	[Fact]
	public void PlayerSpawnsLandsRunsAndIdlesAgainstAWall()
	{
		Assert.True(RunUntil(() => player.state == Player.State.Run));
		Assert.Matches("player Spawn(.|\n)*player Fall(.|\n)*player Run", log.ToString());
		Assert.Equal(-0.5f, player.transform.position.y, 3);
		float x = player.transform.position.x;
		// Moving 2 units in 0.25 s means a run speed of 8 units a second.
		level.Wait(0.25f);
		Assert.Equal(x + 2f, player.transform.position.x, 1);
		RunTo(38f);
		// Against the wall the player plays Idle but its state stays Run, held at x 39.75.
		Assert.True(RunUntil(() => player.playerLwf.currentAnimation == "Idle", 1f));
		Assert.Equal(Player.State.Run, player.state);
		Assert.Equal(39.75f, player.transform.position.x, 2);
	}

	[Fact]
	public void PlayerTurnsOnAFloorTaggedAgainstItsFacing()
	{
		// The floor tag makes the player turn, run left more than a unit in 0.25 s, and show its
		// art mirrored by an x scale of -1.
		level.floor.tag = GHConst.TAG_FLOOR_LEFT;
		Assert.True(RunUntil(() => player.state == Player.State.Turn));
		Assert.True(RunUntil(() => player.state == Player.State.Run));
		float x = player.transform.position.x;
		level.Wait(0.25f);
		Assert.True(player.transform.position.x < x - 1f);
		Assert.Equal(-1f, player.playerLwfGO.transform.localScale.x);
	}

	[Fact]
	public void TapJumpsWithParticlesAtTheFeetThenTheJumpPeaksFallsAndLands()
	{
		RunTo(2f);
		level.Tap();
		Assert.Equal(Player.State.Rise, player.state);
		// Finds the particle object the jump switched on. It sits at -1, 0.5 below the player's
		// ground height, tilted -25 degrees.
		GameObject particles = Array.Find(level.jumpParticles.psPool, p => p.activeSelf);
		Assert.Equal(-1f, particles.transform.position.y, 3);
		Assert.Equal(-25f, particles.transform.eulerAngles.z);
		Assert.True(RunUntil(() => player.state == Player.State.Run));
		// The apex is logged at height 1.50, two units above the ground.
		Assert.Matches("player Rise(.|\n)*player Apex .* at \\([0-9.]+, 1.50\\)(.|\n)*player Fall(.|\n)*player Run", log.ToString());
		// Key B starts a jump just as a tap does.
		level.Key(KeyCode.B);
		Assert.Equal(Player.State.Rise, player.state);
	}

	[Fact]
	public void JumpParticlesReuseTheOneUsedLongestAgoWhenAllAreOn()
	{
		level.Wait(0.1f);
		// Spawns at x 0, 1 and 2 fill the pool. As the asserted positions trace, x 3 reuses entry
		// 0, the oldest, and x 4 then reuses entry 1, the oldest left.
		for (int i = 0; i < 4; i++)
		{
			level.jumpParticles.spawnPS(new Vector3(i, 0f, 0f), Vector3.zero);
		}
		Assert.Equal(3f, level.jumpParticles.psPool[0].transform.position.x);
		Assert.Equal(1f, level.jumpParticles.psPool[1].transform.position.x);
		level.jumpParticles.spawnPS(new Vector3(4f, 0f, 0f), Vector3.zero);
		Assert.Equal(4f, level.jumpParticles.psPool[1].transform.position.x);
	}

	[Fact]
	public void SwipeDownSlidesCrouchedOnTheGroundAndDashesDownInTheAir()
	{
		RunTo(1f);
		level.Swipe(JoyStickDirection.Down);
		// Slide makes the collider 0.5 high and shifts it down 0.25, so its bottom stays 0.5 below
		// the centre, as with the full 1-unit collider.
		Assert.Equal(Player.State.Slide, player.state);
		Assert.Equal(0.5f, player.playerCollider.size.y);
		Assert.Equal(-0.25f, player.playerCollider.offset.y);
		Assert.True(RunUntil(() => player.state == Player.State.Run));
		Assert.Equal(1f, player.playerCollider.size.y);
		// A down swipe in the air after a tap gives DashDown, which ends in a slide, as the logged
		// order shows.
		level.Tap();
		level.Swipe(JoyStickDirection.Down);
		Assert.True(RunUntil(() => player.state == Player.State.Run));
		Assert.Matches("player Rise(.|\n)*player DashDown(.|\n)*player Slide", log.ToString());
	}

	[Fact]
	public void DashAttackEndsAtItsReachOrSticksToAWall()
	{
		RunTo(1f);
		level.Swipe(JoyStickDirection.Right);
		Assert.Equal(Player.State.DashAttack, player.state);
		Assert.Equal(Color.black, level.player.dashFX.startColor);
		Assert.True(RunUntil(() => player.state != Player.State.DashAttack, 1f));
		Assert.Equal(Player.State.Fall, player.state);
		Assert.Equal(Color.clear, level.player.dashFX.startColor);
		// Captures the x logged at the dash start (group 1) and at the next Fall (group 3; group 2
		// is the filler). The dash must cover 3.5 to 4.5 units.
		Match dash = Regex.Match(log.ToString(), "player DashAttack .* at \\(([0-9.]+),(.|\n)*?player Fall .* at \\(([0-9.]+),");
		Assert.InRange(float.Parse(dash.Groups[3].Value) - float.Parse(dash.Groups[1].Value), 3.5f, 4.5f);
		RunTo(38f);
		// The same dash started near the wall sticks to it instead.
		level.Swipe(JoyStickDirection.Right);
		Assert.True(RunUntil(() => player.state == Player.State.WallStick, 1f));
	}

	[Fact]
	public void PlayerSticksToAWallSlidesDownAndWallJumpsTurningRound()
	{
		RunTo(37.5f);
		// Jumping into the wall sticks, slides down and lands running. A tap during a later slide
		// wall-jumps, mirrored to face left and moving back from the wall, and the player turns
		// again after that.
		level.Tap();
		Assert.True(RunUntil(() => player.state == Player.State.WallSlide));
		Assert.Matches("player WallStick(.|\n)*player WallSlide", log.ToString());
		Assert.True(RunUntil(() => player.state == Player.State.Run));
		level.Tap();
		Assert.True(RunUntil(() => player.state == Player.State.WallSlide));
		level.Tap();
		Assert.Equal(Player.State.Rise, player.state);
		level.Wait(0.1f);
		Assert.Equal(-1f, player.playerLwfGO.transform.localScale.x);
		Assert.True(player.transform.position.x < 39f);
		Assert.True(RunUntil(() => player.state == Player.State.Turn));
	}

	[Fact]
	public void PlayerDiesOnTheObstacleWhileEnemyAndLaserResetThenRespawns()
	{
		// With no input the running player reaches the obstacle and dies, and the song drops to
		// half pitch.
		Assert.True(RunUntil(() => player.state == Player.State.Dead));
		float diedAt = Time.time;
		Assert.Equal(0.5f, player.song.pitch);
		// HP lowered after death must be back to 1, and the laser back on Idle, by the time the
		// death animation blanks.
		enemy.HP = 0.3f;
		Assert.True(RunUntil(() => player.playerLwf.currentAnimation == "Blank", 1f));
		Assert.True(player.deathPS.gameObject.activeSelf);
		Assert.Equal(1f, enemy.HP);
		Assert.Equal("Idle", level.laser.laserLwf.currentAnimation);
		Assert.True(RunUntil(() => player.state == Player.State.Spawn, 6f));
		// Respawn comes about five seconds after death, near the start, with the pitch restored.
		Assert.True(Time.time - diedAt > 4.9f);
		Assert.True(RunUntil(() => player.state == Player.State.Run));
		Assert.True(player.transform.position.x < 1f);
		Assert.Equal(1f, player.song.pitch);
	}

	[Fact]
	public void DashFindsTheEnemyTapsHitCounterAndFinisherEndTheFight()
	{
		ReachBlock();
		float hp = enemy.HP;
		// Reads the block side from the animation name after "BlockedHit". Front is countered by a
		// left swipe, Top by down, and any other side by up.
		string block = player.playerLwf.currentAnimation.Substring("BlockedHit".Length);
		level.Swipe(block == "Front" ? JoyStickDirection.Left : block == "Top" ? JoyStickDirection.Down : JoyStickDirection.Up);
		Assert.Equal(EnemyScript.State.Counter, enemy.state);
		level.Tap();
		level.Wait(0.05f);
		Assert.Equal(EnemyScript.State.CounterAttack, enemy.state);
		Assert.Equal("CounterAttack" + block, player.playerLwf.currentAnimation);
		// The counter tap costs the enemy 0.1 HP.
		Assert.Equal(hp - 0.1f, enemy.HP, 3);
		Assert.True(RunUntil(() => enemy.state == EnemyScript.State.Vulnerable, 1f));
		// Forcing HP to 0.05 makes the next tap a kill. The finishing swipe then turns the
		// collider off, shows the explosion and lets the player run past x 16 alive.
		enemy.HP = 0.05f;
		level.Tap();
		Assert.True(RunUntil(() => enemy.state == EnemyScript.State.Dead, 1f));
		Assert.False(enemy.obstacle.enabled);
		level.Swipe(JoyStickDirection.Right);
		Assert.Equal(EnemyScript.State.Explode, enemy.state);
		Assert.False(enemy.enemyCollider.enabled);
		Assert.True(enemy.explodePS.activeSelf);
		Assert.Equal("Finisher01", enemy.EnemyLwf.currentAnimation);
		Assert.True(RunUntil(() => player.transform.position.x > 16f));
		Assert.NotEqual(Player.State.Dead, player.state);
	}

	[Fact]
	public void TapsAndASwipeHitTheVulnerableEnemyOnceEachAndAnIdleEnemyAttacks()
	{
		StartFight();
		// The dash that starts the fight costs 0.05 of the enemy's 1 HP. Each tap and the up swipe
		// cost 0.05 more, so two taps and a swipe end at 0.8.
		Assert.Equal(0.95f, enemy.HP, 3);
		level.Tap();
		level.Tap();
		Assert.Equal(0.85f, enemy.HP, 3);
		level.Swipe(JoyStickDirection.Up);
		level.Wait(0.05f);
		Assert.Equal(0.8f, enemy.HP, 3);
		Assert.True(RunUntil(() => enemy.state == EnemyScript.State.Attacking, 1f));
		Assert.True(RunUntil(() => enemy.state == EnemyScript.State.Vulnerable, 1f));
		Assert.Matches("player Fight .* animations HitTop, HitTop", log.ToString());
	}

	[Fact]
	public void BlockNotCounteredInTimeFailsTheCounter()
	{
		ReachBlock();
		string block = player.playerLwf.currentAnimation.Substring("BlockedHit".Length);
		// Without a counter swipe the enemy fails the counter within 1.5 s, and the player plays
		// the plain Hit animation for the same side.
		Assert.True(RunUntil(() => enemy.state == EnemyScript.State.CounterFailed, 1.5f));
		level.Wait(0.05f);
		Assert.Equal("Hit" + block, player.playerLwf.currentAnimation);
		Assert.True(RunUntil(() => enemy.state == EnemyScript.State.Vulnerable, 1f));
	}

	[Fact]
	public void DamageShrinksTheHealthBarFlashesItRedAndItFadesBack()
	{
		StartFight();
		level.Wait(Level.FrameTime);
		// The bar's x scale follows HP, 0.95 after the dash. Its colour flashes red, then returns
		// to full green within 0.5 s.
		Assert.Equal(0.95f, enemy.HealthBar.transform.localScale.x, 3);
		Color flash = enemy.HealthRenderer.material.color;
		Assert.True(flash.r == 1f && flash.g < 0.5f && flash.b < 0.5f);
		level.Wait(0.5f);
		Assert.Equal(1f, enemy.HealthRenderer.material.color.g, 2);
	}

	[Fact]
	public void DamageBelowZeroTurnsTheObstacleOffAndCompletedAnimAnswersOnce()
	{
		level.Wait(0.5f);
		// Damage of 2 stops HP at 0 and switches the obstacle off, while the enemy's collider
		// stays on.
		enemy.applyDamage(2f);
		Assert.Equal(0f, enemy.HP);
		Assert.Equal(0f, enemy.HealthBar.transform.localScale.x);
		Assert.False(enemy.obstacle.enabled);
		Assert.True(enemy.enemyCollider.enabled);
		enemy.setAnim("HitTop", LWFAnimationClipType.PlayOnce);
		Assert.True(RunUntil(() => enemy.completedAnim == "HitTop", 1f));
		// getCompletedAnim answers true once for a finished clip and false on the next call.
		Assert.True(enemy.getCompletedAnim("HitTop"));
		Assert.False(enemy.getCompletedAnim("HitTop"));
	}

	[Fact]
	public void LaserShootsWhenThePlayerRunsThroughIt()
	{
		Assert.True(RunUntil(() => level.laser.laserLwf.currentAnimation == "ShootStart"));
		// The laser fires while the player crosses x 5 to 6.5 and moves on to ShootLoop within a
		// second.
		Assert.InRange(player.transform.position.x, 5f, 6.5f);
		Assert.True(RunUntil(() => level.laser.laserLwf.currentAnimation == "ShootLoop", 1f));
	}

	[Fact]
	public void ParticlesSwitchOffAfterTwoSecondsAndRotateThisTurnsItsObject()
	{
		level.Wait(0.1f);
		level.jumpParticles.spawnPS(Vector3.zero, Vector3.zero);
		GameObject particles = level.jumpParticles.psPool[0];
		// Particles are still on at 1.9 s and off by 2.1 s.
		level.Wait(1.9f);
		Assert.True(particles.activeSelf);
		level.Wait(0.2f);
		Assert.False(particles.activeSelf);
		rotateThis rotate = new GameObject("Spinner").AddComponent<rotateThis>();
		level.Wait(0.5f);
		// Half a second turns rotateThis by 45 degrees on x, which is 90 degrees a second.
		Assert.Equal(45f, rotate.transform.eulerAngles.x, 1);
	}

	[Fact]
	public void ControllersShareTheirInstances()
	{
		// After one frame the controllers have set their instances, and all four sit on the same
		// GameObject.
		level.Wait(Level.FrameTime);
		Assert.NotNull(GameController.instance);
		Assert.Same(GameController.instance.gameObject, InputController.instance.gameObject);
		Assert.Same(GameController.instance.gameObject, HudController.instance.gameObject);
		Assert.Same(GameController.instance.gameObject, BattleController.instance.gameObject);
	}
}
