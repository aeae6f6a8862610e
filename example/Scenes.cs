// The example's scenes, built as the engine would load them: blank placeholders (meshes, clips,
// materials) with every public field that the scripts use filled, and the buttons and sliders
// wired to the scripts' methods.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scenes
{
	public static void Register()
	{
		Host.Register("Title", Title);
		Host.Register("Config", Config);
		Host.Register("Game", Game);
	}

	static GameObject Make(string name, Transform parent = null, params Type[] components)
	{
		var g = new GameObject(name);
		if (components.Any(c => c.IsSubclassOf(typeof(Behaviour)) && c.Namespace == "UnityEngine.UI")) g.AddComponent<RectTransform>();
		if (parent != null) g.transform.parent = parent;
		foreach (var c in components) g.AddComponent(c);
		return g;
	}

	static GameObject Prefab(string name, params Type[] components)
	{
		var g = Make(name, null, components);
		g.isPrefab = true;
		return g;
	}

	static AudioClip[] Clips(string name, int n) => Enumerable.Range(0, n).Select(i => new AudioClip { name = name + i }).ToArray();

	static void Camera(Vector3 position)
	{
		var c = Make("Main Camera", null, typeof(Camera));
		c.tag = "MainCamera";
		c.transform.position = position;
		Make("EventSystem", null, typeof(EventSystem));
	}

	static GameObject Button(string name, Action onClick)
	{
		var b = Make(name, null, typeof(Button));
		b.GetComponent<Button>().onClick = onClick;
		return b;
	}

	static void Title()
	{
		Camera(new Vector3(0, 0, -10));
		var title = Make("Title", null, typeof(Title), typeof(AudioSource)).GetComponent<Title>();
		title.GetComponent<AudioSource>().clip = new AudioClip { name = "decide" };
		title.firstButton = Button("Play", title.Play);
		Button("Quit", title.Quit);
		Button("Config", title.Config);
		title.fadeImage = Make("fadeImage", null, typeof(Image));
		title.fadeImage.GetComponent<Image>().color = new Color(0, 0, 0, 0);
		title.syuriken = new[] { Make("syuriken0"), Make("syuriken1") };
		title.HiScore = Make("HiScore", null, typeof(Text)).GetComponent<Text>();
		title.shinobu = Enumerable.Range(0, 3).Select(i => Make("shinobu" + i, null, typeof(SkinnedMeshRenderer))).ToArray();
		title.plPupEffectPfb = Prefab("plPupEffect", typeof(ParticleSystem));
		title.starPfb = Prefab("star", typeof(ParticleSystem));
	}

	static void Config()
	{
		Camera(new Vector3(0, 0, -10));
		var config = Make("Config", null, typeof(Config)).GetComponent<Config>();
		config.bgmSlider = Make("BGM", null, typeof(Slider)).GetComponent<Slider>();
		config.bgmSlider.onValueChanged = config.BgmChange;
		config.seSlider = Make("SE", null, typeof(Slider)).GetComponent<Slider>();
		config.seSlider.onValueChanged = config.SeChange;
		config.bgmSource = Make("bgmSource", null, typeof(AudioSource)).GetComponent<AudioSource>();
		config.seSource = Make("seSource", null, typeof(AudioSource)).GetComponent<AudioSource>();
		config.seClips = Clips("se", 3);
		config.firstButton = Button("Exit", config.Exit);
	}

	// A moving object with a Rigidbody2D and, when it is hit, a Collider2D of the radius given.
	static GameObject Mover(string name, string tag, float radius, params Type[] components)
	{
		var g = Prefab(name, components.Append(typeof(Rigidbody2D)).ToArray());
		g.tag = tag;
		if (radius > 0) g.AddComponent<Collider2D>().radius = radius;
		return g;
	}

	static void Game()
	{
		Camera(new Vector3(0, 0, -15.59f));
		var player = Make("Player", null, typeof(Player), typeof(AudioSource), typeof(Collider2D)).GetComponent<Player>();
		player.tag = "Player";
		player.GetComponent<Collider2D>().radius = 0.3f;
		player.mainCamera = UnityEngine.Camera.main;
		player.playerCharacters = Enumerable.Range(0, 3).Select(i =>
		{
			var c = Make("shinobu" + i, player.transform, typeof(SkinnedMeshRenderer));
			c.GetComponent<Renderer>().sharedMaterial = new Material { name = "shinobu" + i };
			return c;
		}).ToArray();
		player.sePlayer = Make("SEPlayer", null, typeof(SEPlayer), typeof(AudioSource), typeof(AudioSource), typeof(AudioSource)).GetComponent<SEPlayer>();
		player.sePlayer.seClip = Clips("se", 15);
		var screen = Make("GameScreen", null, typeof(GameScreen)).GetComponent<GameScreen>();
		Text Label(string name) => Make(name, screen.transform, typeof(Text)).GetComponent<Text>();
		(screen.sePlayer, screen.scoreText, screen.levelText, screen.leftText, screen.scrollText, screen.gameOverText) =
			(player.sePlayer, Label("Score"), Label("Level"), Label("Left"), Label("Scroll"), Label("GameOver"));
		screen.gameOverText.text = "GAME OVER";
		screen.powerSlider = Make("Power", screen.transform, typeof(Slider)).GetComponent<Slider>();
		player.gameScreen = screen;
		player.bgmClip = Clips("bgm", 2);
		player.sightScreen = Make("sight", null, typeof(SpriteRenderer));
		player.flashObj = Make("flash", null, typeof(SpriteRenderer));
		player.TaikenLabel = Make("TaikenLabel", null, typeof(Text));
		player.TaikenLabel.GetComponent<Text>().text = "体験版";
		player.TaikenLabel.SetActive(false);

		player.plBulletPfb = new[] { Mover("plBullet0", "Fire", 0.3f), Mover("plBullet1", "Fire", 0.3f) };
		player.enBulletPfb = Mover("enBullet", "ebullet", 0.2f);
		player.laserPfb = Prefab("laser", typeof(Collider2D));
		player.laserPfb.tag = "Laser";
		(player.laserPfb.GetComponent<Collider2D>().radius, player.laserPfb.GetComponent<Collider2D>().end) = (0.5f, new Vector3(0, 20, 0));
		player.pupPfb = Mover("pup", "Item", 0.6f, typeof(PowerUpItem), typeof(MeshRenderer));
		player.pupPfb.GetComponent<Renderer>().sharedMaterial = new Material { name = "pup" };
		player.warningPfb = Prefab("warning");
		Make("WarningText", player.warningPfb.transform, typeof(Text));
		player.mahoujinPfb = Prefab("mahoujin", typeof(SpriteRenderer));
		player.bombPfb = Prefab("bomb", typeof(ParticleSystem));
		player.plDeathPfb = Prefab("plDeath", typeof(ParticleSystem));
		player.plPupEffectPfb = Prefab("plPupEffect", typeof(ParticleSystem));
		player.enBombPfb = Prefab("enBomb", typeof(ParticleSystem));
		player.enDamagePfb = Prefab("enDamage", typeof(ParticleSystem));
		player.starPfb = Prefab("star", typeof(ParticleSystem));

		player.flyEnemies = new[] { typeof(Enemy0), typeof(FlyObake), typeof(FlySuzume), typeof(FlyYashichi), typeof(FlyKappa), typeof(FlyKumo), typeof(FlyNurikabe), typeof(EnemyE0) }
			.Select(t => Mover(t.Name, "Untagged", 0.8f, t)).ToArray();
		player.bunkEnemies = new[] { typeof(FlyKyoukotsu), typeof(FlyArei), typeof(FlyKarakasa), typeof(FlySara), typeof(BossKappahime), typeof(BossKasya), typeof(BossJyorougumo) }
			.Select(t => Mover(t.Name, "Untagged", t.Name.StartsWith("Boss") ? 2.5f : 0.8f, t)).ToArray();
		player.bunkEnemies[5].GetComponent<BossKasya>().onibi_pfb = Mover("BossOnibi", "Untagged", 0.5f, typeof(BossOnibi));
		var kumo = player.bunkEnemies[6].GetComponent<BossJyorougumo>();
		kumo.kumoLaser = Make("kumoLaser", kumo.transform, typeof(ParticleSystem), typeof(Collider2D), typeof(KumoLaserCollision));
		kumo.kumoLaser.GetComponent<Collider2D>().end = new Vector3(0, 0, 30);
		kumo.kumoLaser.GetComponent<KumoLaserCollision>().Jyorougumo = kumo;
		kumo.kumoLaser.SetActive(false);

		// Each map piece carries two ground targets, placed along it so that they scroll through the view.
		var earth = new[] { typeof(EarthBlank), typeof(EarthIdo), typeof(EarthHattori), typeof(EarthKasaparuto), typeof(EarthMedjed), typeof(Spawn0) };
		player.mapPfb = Enumerable.Range(0, 3).Select(i =>
		{
			var map = Mover("map" + i, "Untagged", 0, typeof(MeshFilter));
			map.GetComponent<MeshFilter>().mesh = new Mesh { bounds = new Bounds(Vector3.zero, new Vector3(24, 40, 1)) };
			for (int j = 0; j < 2; j++)
			{
				var target = Make(earth[i * 2 + j].Name, map.transform, earth[i * 2 + j], typeof(MeshRenderer));
				target.tag = "Spawn";
				target.transform.localPosition = new Vector3(j * 8 - 4, 0, j * 20 - 20);
			}
			return map;
		}).ToArray();
	}
}
