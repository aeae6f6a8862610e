/*
 * xUnit tests that drive the Unity game frame by frame through Frames, Program and Host. Every
 * test starts a fresh game with Play. It then sets Player's instance and static state directly,
 * such as isBoss, enemyNum and invincibleTime, and spawns enemies by index. Checks cover live
 * components, the enemy bullet pool, score and the saved ini text.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The Game scene's world: flying enemies, ground targets and the sight, bosses.
public class WorldTests
{
	// The Game scene after the ship's entry, with the ship made invincible (F2) where asked.
	static Player Play(bool invincible = true)
	{
		Frames.Scene("Title");
		Frames.Run(1);
		Program.Run("click Play");
		// The 92 frames cover the ship's entry, so the F2 frame and every test's first frame fall
		// after it.
		Frames.Run(92);
		if (invincible) Frames.Run(1, "F2");
		return Player.instance;
	}

	/// <summary>
	/// Only components whose object is active in the hierarchy count, so a disabled object is left
	/// out.
	/// </summary>
	static T[] Live<T>() where T : Component => Host.Scene<T>().Where(e => e.gameObject.activeInHierarchy).ToArray();

	[Fact]
	public void FlyingEnemiesComeOnTheTimerAndEachKindMovesAndFires()
	{
		var player = Play();
		Assert.Empty(Live<EnemyBase>());
		Frames.Run(75);
		Assert.IsType<Enemy0>(Assert.Single(Live<EnemyBase>()));
		for (int i = 0; i < player.flyEnemies.Length; i++) player.PopFlyEnemy(i);
		Frames.Run(1);
		// Skip(1) drops the timed Enemy0, so enemies must line up index by index with flyEnemies
		// for the check that follows the wait.
		var enemies = Live<EnemyBase>().Skip(1).ToArray();
		var start = enemies.Select(e => e.transform.position).ToArray();
		Frames.Run(90);
		Assert.Equal(player.flyEnemies.Select(f => f.GetComponent<EnemyBase>().GetType()), enemies.Select(e => e.GetType()));
		Assert.All(enemies.Zip(start), p => Assert.NotEqual(p.Second, p.First.transform.position));
		Assert.Contains(player.enBulletPool, b => b.activeInHierarchy);
		// A FlyKumo flies to points all over the screen, firing once as it sets off for each.
		player.isBoss = true; // no map pieces, no timed enemies
		foreach (var e in Live<EnemyBase>()) Object.Destroy(e.gameObject);
		// Ground targets are removed too, so the only new bullets are the FlyKumo's.
		foreach (var g in GameObject.FindGameObjectsWithTag("Spawn")) Object.Destroy(g);
		player.PopFlyEnemy(5);
		Frames.Run(1);
		var kumo = Live<FlyKumo>().Single();
		int shots = 0;
		float left = 13;
		for (int i = 0; i < 600; i++)
		{
			var active = player.enBulletPool.Where(b => b.activeSelf).ToArray();
			Frames.Run(1);
			// A bullet counts as fired when it is active now but was not in the snapshot taken
			// before the frame.
			shots += player.enBulletPool.Count(b => b.activeSelf && !active.Contains(b));
			// The starting value of 13 is only lowered, so left ends as the smallest x reached;
			// below -2 means the kumo crossed to the left side.
			left = System.Math.Min(left, kumo.transform.position.x);
		}
		Assert.InRange(shots, 2, 6);
		Assert.True(left < -2);
	}

	[Fact]
	public void ShotsAndTheLaserDamageAFlyingEnemyForPointsAndTheKillScoresItsValue()
	{
		var player = Play();
		player.PopFlyEnemy(6);
		Frames.Run(1);
		var wall = Live<FlyNurikabe>().Single();
		wall.transform.position = new Vector3(0, 2, 0);
		// The wall is held still on screen so the ship's shots and laser reach it.
		wall.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		// Frames with the wall the only enemy, so that the points are all its own.
		void Alone(int n, string held = null)
		{
			// Testing wall stops the loop once Unity has destroyed it.
			for (int i = 0; i < n && wall; i++)
			{
				foreach (var e in Live<EnemyBase>().Where(e => e != wall)) Object.Destroy(e.gameObject);
				Frames.Run(1, held ?? "");
			}
		}
		int hp = wall.hp, score = Player.score;
		Alone(20, "Fire1");
		Alone(20);
		Assert.InRange(hp - wall.hp, 2, 6);
		// Each point of damage adds one point of score.
		Assert.Equal(hp - wall.hp, Player.score - score);
		Alone(180);
		hp = wall.hp;
		Alone(1, "Fire3");
		Assert.Equal(5, hp - wall.hp);
		Alone(14, "Fire3");
		// The beam's first frame takes 5, and the next 14 frames take 3 twice.
		Assert.Equal(5 + 3 + 3, hp - wall.hp);
		Alone(1);
		(hp, score) = (wall.hp, Player.score);
		Alone(600, "Fire1");
		Assert.True(wall == null);
		// With 20 hp left, for example, the score rises by 20 - 1 + 50 = 69.
		Assert.Equal(hp - 1 + 50, Player.score - score);
		// An EnemyE0 takes no laser damage while it moves into place, then dies in the beam.
		Frames.Run(180);
		Frames.Run(1, "Fire3");
		player.PopFlyEnemy(7);
		Frames.Run(1, "Fire3");
		var e0 = Live<EnemyE0>().Single();
		Frames.Run(11, "Fire3");
		// After 11 beam frames the EnemyE0 is still alive and still flagged isNotReady.
		Assert.Equal((false, true), (e0 == null, e0.isNotReady));
		Frames.Run(10, "Fire3");
		Assert.True(e0 == null);
	}

	[Fact]
	public void AFlyingEnemyIsRemovedOnceOffScreenAfterBeingSeen()
	{
		var player = Play();
		player.PopFlyEnemy(6);
		player.PopEnemyAt(Vector3.zero, 1); // a FlyArei, thrown up on screen, falls off it
		Frames.Run(5);
		var (wall, arei) = (Live<FlyNurikabe>().Single(), Live<FlyArei>().Single());
		// The wall starts off screen yet is not removed, because it has not been seen.
		Assert.True(Player.CheckScreenOut(wall.transform.position));
		Frames.Run(180);
		// After 180 frames the FlyArei, seen and then fallen off, is gone, while the wall remains.
		Assert.Equal((false, true), (wall == null, arei == null));
		Frames.Run(60);
		Assert.True(wall == null);
	}

	[Fact]
	public void AtMostFiftyFlyingEnemies()
	{
		var player = Play();
		// The counter is reset so the cap counts from zero here.
		Player.enemyNum = 0;
		for (int i = 0; i < 60; i++) player.PopFlyEnemy(6);
		Frames.Run(1);
		// Of the 60 pops, only 50 walls appear.
		Assert.Equal(50, Live<FlyNurikabe>().Length);
	}

	[Fact]
	public void GroundTargetsScrollInReleaseEnemiesAndTheSightLeadsADiveOntoThem()
	{
		var player = Play();
		Frames.Run(180);
		Assert.Equal(1, player.difficulty);
		bool Released() => Live<EnemyBase>().Any(e => e is FlyKyoukotsu || e is FlyArei || e is FlyKarakasa);
		for (int i = 0; i < 1200 && !Released(); i++) Frames.Run(1);
		Assert.True(Released());
		Assert.True(player.sightScreen.activeSelf);
		// The target is the Spawn object nearest the ship.
		var target = GameObject.FindGameObjectsWithTag("Spawn").OrderBy(g => (g.transform.position - player.transform.position).sqrMagnitude).First();
		Frames.Run(15);
		// A target is sighted when its projection onto z = 0 lies within 0.1 of the sight.
		bool Sighted(GameObject g) => Player.PositionToZ0(g.transform.position, out var onPlane) && (onPlane - player.sightScreen.transform.position).magnitude < 0.1f;
		Assert.True(Sighted(target));
		int score = Player.score;
		// Putting the ship on the sight starts the dive that destroys the target.
		player.transform.position = player.sightScreen.transform.position;
		Frames.Run(30);
		Assert.True(target == null);
		Assert.True(Player.score > score);
		// A bomb in the next dive clears the lock and kills the target itself; the dive still ends.
		bool Locked() => GameObject.FindGameObjectsWithTag("Spawn").Any(g => !Player.CheckScreenOut(g.transform.position) && Sighted(g));
		// This waits until no dive is running and an on-screen target is under the sight.
		for (int i = 0; i < 2400 && (player.isAttack || !Locked()); i++) Frames.Run(1);
		Frames.Run(15); // the lock, cleared as the last dive ended, is taken again
		player.transform.position = player.sightScreen.transform.position;
		Frames.Run(1);
		Assert.True(player.isAttack);
		Frames.Run(1, "Fire4");
		Frames.Run(60);
		Assert.Equal((false, 2), (player.isAttack, Player.scroll));
	}

	[Fact]
	public void TheFirstBossComesWithItsWarningAndKillingItEndsTheTrial()
	{
		var player = Play();
		// A zero hiscore makes the final score the one written to the ini file.
		Player.hiscore = 0;
		var music = player.GetComponent<AudioSource>();
		for (int i = 0; i < 6000 && !Program.State().Contains("Warning"); i++) Frames.Run(1);
		Assert.Equal(6, player.difficulty);
		Assert.Contains("WarningText: 河童姫 登場", Program.State());
		// Mid-range volume shows the music fading during the warning.
		Assert.InRange(music.volume, 0.01f, 0.99f);
		Frames.Run(185);
		Assert.Equal((player.bgmClip[1], 1f), (music.clip, music.volume));
		var boss = Live<BossKappahime>().Single();
		Frames.Run(300);
		Assert.True(boss.transform.position.y < 5);
		// Damage equal to the boss's hp kills it.
		boss.Damage(boss.hp);
		Frames.Run(120);
		Assert.True(boss == null);
		Assert.Contains("TaikenLabel: 体験版", Program.State());
		Assert.Contains("GameOver", Program.State());
		Assert.Contains("HISCORE=" + Player.score, File.ReadAllText(Frames.Ini));
	}

	[Fact]
	public void JyorougumosSweepingLaserKillsTheShip()
	{
		var player = Play(false);
		player.isBoss = true; // as BossStart has it: no map pieces, no timed enemies
		player.PopEnemyAt(new Vector3(0, Player.sceneHeight + 2, 0), 6);
		Frames.Run(1);
		var laser = Live<BossJyorougumo>().Single().kumoLaser;
		// Setting invincibleTime every frame keeps the ship alive until the laser appears.
		for (int i = 0; i < 4000 && !laser.activeSelf; i++) { Player.invincibleTime = 0.1f; Frames.Run(1); }
		foreach (var e in Live<EnemyBase>().Where(e => !e.isBoss)) Object.Destroy(e.gameObject);
		int left = Player.left;
		Player.invincibleTime = 0;
		for (int i = 0; i < 200 && Player.left == left; i++)
		{
			// Bullets are cleared each frame, and the other enemies are gone, so only the laser
			// can take the life.
			foreach (var b in player.enBulletPool) b.SetActive(false);
			Frames.Run(1);
		}
		Assert.Equal(left - 1, Player.left);
		Assert.True(laser.activeSelf);
	}
}
