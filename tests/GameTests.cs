// The Game scene of the example, played through its input: the ship, its HUD, shots, laser, bombs,
// pause, power-ups and deaths.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
	/// <summary>
	/// These helpers read the live scene, so they are only valid after Frames.Scene("Game") has
	/// created the player.
	/// </summary>
	static Transform Ship => Player.instance.transform;
	static GameObject[] Tagged(string tag) => GameObject.FindGameObjectsWithTag(tag);
	static bool OnScreen(GameObject g) => !Player.CheckScreenOut(g.transform.position);
	/// <summary>
	/// A clip counts as played if any audio source on the SE player last started a clip with that
	/// name, even an earlier play of it.
	/// </summary>
	static bool SePlayed(string clip) => Player.instance.sePlayer.GetComponents<AudioSource>().Any(s => s.lastStarted?.name == clip);

	// Plays frames with those held until done, for at most a minute of game time.
	static void RunUntil(Func<bool> done, params string[] held)
	{
		// 3600 frames of 1/60 s is the one minute of game time. The final assert fails the test if
		// done never became true.
		for (int i = 0; i < 3600 && !done(); i++) Frames.Run(1, held);
		Assert.True(done());
	}

	[Fact]
	public void HudShowsScoreLevelLivesScrollsAndPowerWithAnExtraLifeEvery5000Points()
	{
		Frames.Scene("Game");
		Frames.Run(60);
		// Invariant formatting keeps the power value's decimal point a dot whatever the current
		// culture is.
		Assert.Equal(FormattableString.Invariant($"Game | Score: 00000000 | Level: 0 | Left: 03 | Scroll: 03 | Power: {Player.power / 100:0.###}"), Program.State());
		Assert.True(Player.power > 0);
		// Reaching 5000 points should add a life (3 to 4) and play se1.
		Player.score = 5000;
		Frames.Run(1);
		Assert.Contains("Score: 00005000 | Level: 0 | Left: 04", Program.State());
		Assert.True(SePlayed("se1"));
		(Player.score, Player.left) = (123456789, 99);
		Frames.Run(1);
		Assert.Contains("Score: 99999999 | Level: 0 | Left: 99", Program.State());
	}

	[Fact]
	public void ArrowsMoveTheShipAt8UnitsPerSecondTiltingItWithinTheScreen()
	{
		Frames.Scene("Game");
		Frames.Run(40);
		// The ship is expected to have settled at its start point after 40 frames.
		Assert.Equal(new Vector3(0, -5, 0), Ship.position);
		Frames.Run(10, "RightArrow", "UpArrow");
		Assert.Equal(Quaternion.Euler(20, -40, 0), Ship.rotation);
		Frames.Run(20, "RightArrow", "UpArrow");
		// 30 frames is 0.5 s, and at 8 units a second the ship moves 4 units on each axis: x from
		// 0 to 4, y from -5 to -1.
		Assert.Equal(4, Ship.position.x, 3);
		Assert.Equal(-1, Ship.position.y, 3);
		Frames.Run(90, "RightArrow", "UpArrow");
		// Two more seconds would reach (20, 15). The ship stops at the screen edges of x = 12 and
		// y = 9.
		Assert.Equal(new Vector3(12, 9, 0), Ship.position);
		Frames.Run(200, "LeftArrow", "DownArrow");
		// 200 frames is about 3.33 s, or about 26.7 units, more than the 24 and 18 across the
		// screen. The ship reaches the opposite corner.
		Assert.Equal(new Vector3(-12, -9, 0), Ship.position);
	}

	static GameObject[] Shots(string pool) => Tagged("Fire").Where(b => b.name == pool).ToArray();

	[Fact]
	public void Fire1ShootsTheLevelsPatternAtAPowerCostAndFire2SwitchesTheShotType()
	{
		Frames.Scene("Game");
		Frames.Run(120);
		float power = Player.power;
		Frames.Run(1, "Fire1");
		// At level 0, one press costs 10 power and fires two shots at 0.8 either side of the
		// ship's x of 0.
		Assert.Equal(power - 10, Player.power);
		Assert.Equal(new[] { -0.8f, 0.8f }, Shots("plBullet0").Select(b => b.transform.position.x));
		Frames.Run(30);
		Assert.Empty(Tagged("Fire"));
		// After half a second the shots are gone and power has come back to its earlier value.
		Assert.Equal(power, Player.power, 3);
		Frames.Run(1, "Fire2");
		Frames.Run(1, "Fire1");
		// After Fire2, the other shot type fires one shot up and one down, at 32 units a second
		// each.
		Assert.Equal(new[] { 32f, -32f }, Shots("plBullet1").Select(b => b.GetComponent<Rigidbody2D>().velocity.y));
		Player.level = 2; // as after two power-ups
		Frames.Run(30);
		power = Player.power;
		Frames.Run(1, "Fire1");
		// At level 2 a press costs 6 power and fires five shots.
		Assert.Equal(power - 6, Player.power);
		Assert.Equal(5, Shots("plBullet1").Length);
	}

	[Fact]
	public void Fire3LaserDrainsPowerTurnsAndHitsThenStopsAtZeroUntilReleased()
	{
		Frames.Scene("Game");
		Frames.Run(119);
		float power = Player.power;
		Frames.Run(4, "Fire3", "RightArrow");
		var laser = Tagged("Laser").Single();
		// Ten power over four frames of 1/60 s is a drain of 150 a second. The 120-frames-a-second
		// run at the end checks that the same rate holds.
		Assert.Equal(power - 10, Player.power);
		// A point 20 units up the laser's own axis lying right of x = 1 shows that the laser has
		// turned with the right arrow.
		Assert.True(laser.transform.TransformPoint(new Vector3(0, 20, 0)).x > 1);
		Assert.Equal(10, Player.score); // the first enemy, crossing above the ship
		var sound = Player.instance.sePlayer.GetComponents<AudioSource>().Single(s => s.lastStarted?.name == "se6");
		Frames.Run(8, "Fire3");
		Assert.Equal(0f, Player.power);
		Assert.Empty(Tagged("Laser"));
		// Holding Fire3 for a second at zero power lets power refill past 10 and fades the laser
		// sound to 0, but brings no new laser. A release frame is needed before Fire3 fires it
		// again.
		Frames.Run(60, "Fire3");
		Assert.Equal(0f, sound.volume);
		Assert.True(Player.power > 10);
		Assert.Empty(Tagged("Laser"));
		Frames.Run(1);
		Frames.Run(1, "Fire3");
		Assert.Single(Tagged("Laser"));
		power = Player.power;
		for (int i = 0; i < 8; i++) { Input.SetHeld(new[] { "Fire3" }); Host.Step(1 / 120f); }
		Assert.Equal(power - 10, Player.power, 3); // the same drain per second at 120 frames a second
	}

	[Fact]
	public void Fire4BombSpendsAScrollClearsBulletsHurtsEnemiesEvery016sAndKillsGroundTargetsOnScreen()
	{
		Frames.Scene("Game");
		Frames.Run(1, "F2");
		RunUntil(() => Tagged("Spawn").Any(OnScreen) && Tagged("ebullet").Any());
		Player.instance.PopFlyEnemy(6); // a wall of 32 hp
		Player.instance.PopEnemyAt(Vector3.zero, 1); // a FlyArei of 6 hp, as a ground target releases it
		Frames.Run(1);
		var (wall, arei) = (Host.Scene<FlyNurikabe>().Single(), Host.Scene<FlyArei>().Last());
		Frames.Run(1, "Fire4");
		// The bomb costs one scroll (3 to 2) and gives 2.5 s of invincibility. It hits each enemy
		// once at once: the wall goes from 32 to 31 and the FlyArei from 6 to 5.
		Assert.Equal((2, 2.5f, 31, 5), (Player.scroll, Player.invincibleTime, wall.hp, arei.hp));
		Assert.DoesNotContain(Tagged("Spawn"), OnScreen);
		Frames.Run(1);
		Assert.Empty(Tagged("ebullet"));
		Frames.Run(9);
		// Ten frames after the bomb, about 0.167 s, is past 0.16 s, so a second hit has landed.
		Assert.Equal((30, 4), (wall.hp, arei.hp));
		// The scrolls left (2) allow two more bombs. The third press finds none left, so isBomber
		// stays false.
		for (int i = 0; i < 3; i++) { RunUntil(() => !Player.instance.isBomber); Frames.Run(1, "Fire4"); }
		Assert.Equal((0, false), (Player.scroll, Player.instance.isBomber));
	}

	[Fact]
	public void EscapePausesTheGameAndItsMusicAndResumesThem()
	{
		Frames.Scene("Game");
		Frames.Run(40);
		var music = Player.instance.GetComponent<AudioSource>();
		Frames.Run(1, "Escape");
		Assert.Equal((0f, false), (Time.timeScale, music.isPlaying));
		Assert.True(SePlayed("se4"));
		string state = Program.State();
		Frames.Run(60, "RightArrow", "Fire1");
		// While paused, 60 frames of input change neither the HUD nor the ship's x.
		Assert.Equal((state, 0f), (Program.State(), Ship.position.x));
		Frames.Run(1, "Escape");
		Assert.Equal((1f, true, "bgm0"), (Time.timeScale, music.isPlaying, music.lastStarted.name));
		Frames.Run(30, "RightArrow");
		// After resuming, 30 frames at 8 units a second move the ship 4 units.
		Assert.Equal(4, Ship.position.x, 3);
	}

	// Steers the ship under the next falling power-up until it takes it; returns the points of that frame.
	static int CatchPowerUp()
	{
		RunUntil(() => Tagged("Item").Any());
		var item = Tagged("Item").Single();
		int score = 0;
		// A GameObject tests false once it is destroyed, which here means the item has been taken.
		while (item)
		{
			// The score is read before each frame, so the returned difference is only the points
			// of the frame in which the item was caught.
			score = Player.score;
			Frames.Run(1, Ship.position.x < item.transform.position.x ? "RightArrow" : "LeftArrow");
		}
		return Player.score - score;
	}

	[Fact]
	public void PowerUpEvery25sFallsSwayingAndGives50PointsALevelAndAScroll()
	{
		Frames.Scene("Game");
		Frames.Run(1, "F2");
		// 1491 frames is about 24.85 s, just short of 25 s. The next 20 frames pass it.
		Frames.Run(1490);
		Assert.Empty(Tagged("Item"));
		Frames.Run(20);
		var item = Tagged("Item").Single().GetComponent<Rigidbody2D>();
		Assert.InRange(item.transform.position.y, 9, 10);
		float sway = item.velocity.x;
		Frames.Run(30);
		Assert.Equal(-4, item.velocity.y);
		Assert.NotEqual(sway, item.velocity.x);
		Assert.Equal(50, CatchPowerUp());
		Assert.Equal((1, 4), (Player.level, Player.scroll));
		// The third catch still gives 50 points and a scroll (5 to 6), but the level stops at 2,
		// the third model's level.
		Assert.Equal(new[] { 50, 50 }, new[] { CatchPowerUp(), CatchPowerUp() });
		Assert.Equal((2, 6), (Player.level, Player.scroll));
		Assert.Equal(new[] { false, false, true }, Player.instance.playerCharacters.Select(c => c.activeSelf));
	}

	[Fact]
	public void HitsCostALevelThenALifeUntilGameOverSavesTheHiScoreAndF2MakesTheShipInvincible()
	{
		Frames.Scene("Game");
		Directory.CreateDirectory(Path.GetDirectoryName(Frames.Ini)); // made by Title, which comes first in the game
		Player.hiscore = 0;
		Frames.Run(160, "Fire1");
		Player.level = 1;
		// F1 acts as a hit here: at level 1 it costs the level, not a life.
		Frames.Run(1, "F1");
		Assert.Equal((0, 3, 2.5f - 1 / 60f), (Player.level, Player.left, Player.invincibleTime)); // counted down in that frame
		Frames.Run(1, "Fire4");
		RunUntil(() => Player.left < 3, "Fire1"); // an enemy's bullet or body
		// Losing a life resets the scrolls to 3 and power to 0.
		Assert.Equal((3, 0f, true), (Player.scroll, Player.power, Player.instance.isDeath));
		Frames.Run(90);
		Assert.Equal(new Vector3(0, -5, 0), Ship.position);
		Assert.InRange(Player.invincibleTime, 2, 2.5f);
		// Alternating F1 with firing frames spends the remaining lives. The loop is capped at 1800
		// frames.
		for (int i = 0; i < 1800 && Player.left > 0; i++) Frames.Run(1, i % 2 == 0 ? "F1" : "Fire1");
		Frames.Run(70);
		Assert.Contains("GameOver: GAME OVER", Program.State());
		Assert.Contains($"HISCORE={Player.score}", File.ReadAllText(Frames.Ini));
		Frames.Run(1, "Fire2");
		Frames.Run(1);
		Assert.Equal($"Title | HiScore: {Player.score:D8}", Program.State());
		Frames.Scene("Game");
		Frames.Run(1, "F2");
		Frames.Run(600);
		Frames.Run(1, "F1");
		// After F2, a hit from F1 ten seconds later costs no life.
		Assert.Equal((3, false), (Player.left, Player.instance.isDeath));
	}
}
