/*
 * Tests the Title and Config scenes loaded by Frames.Scene, each with a new temporary home for the
 * INI file. The scenes are driven by Program.Run commands such as "click Play" or "slide BGM 0.75"
 * and read back through Program.State, Host.scene and the INI text. Obj finds a scene object by
 * name, and Shown lists the active skinned models, which is how the cycling title characters are
 * seen. Several tests set Player's static volumes or hiscore first, to show whether loading keeps
 * or replaces them.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class TitleTests
{
	static GameObject Obj(string name) => Host.Scene<Transform>().First(t => t.name == name).gameObject;
	static string Shown() => string.Join(",", Host.Scene<SkinnedMeshRenderer>().Where(r => r.gameObject.activeSelf).Select(r => r.name));

	[Fact]
	public void StartReadsTheIniWithDefaultsShowsTheHiScoreAndSelectsPlay()
	{
		(Player.bgmVolume, Player.seVolume, Player.hiscore) = (0.5f, 0.5f, 99);
		Frames.Scene("Title");
		Frames.Run(1);
		// The new home has no INI yet, so the preset values give way to defaults of 1 for both
		// volumes and 0 for the hiscore.
		Assert.Equal(("Title | HiScore: 00000000", 1f, 1f), (Program.State(), Player.bgmVolume, Player.seVolume));
		File.WriteAllText(Frames.Ini, "[ShinobuChan]\nBGM=0.25\nHISCORE=1234\n");
		Host.Load("Title");
		Frames.Run(1);
		// SE is absent from the file and keeps its default of 1.
		Assert.Equal(("Title | HiScore: 00001234", 0.25f, 1f), (Program.State(), Player.bgmVolume, Player.seVolume));
		Assert.Equal("Play", EventSystem.current.currentSelectedGameObject.name);
		// Text that does not parse stops Start before the score is shown; the error is logged and the frames go on.
		File.WriteAllText(Frames.Ini, "[ShinobuChan]\nBGM=loud\n");
		var (stderr, log) = (Console.Error, new StringWriter());
		Console.SetError(log);
		Host.Load("Title");
		Frames.Run(1);
		Console.SetError(stderr);
		Assert.Equal(("Title | HiScore: ", true), (Program.State(), log.ToString().Contains("FormatException")));
		// With no file, the defaults parse where the decimal separator is a comma.
		File.Delete(Frames.Ini);
		var culture = CultureInfo.CurrentCulture;
		// The assertion follows Load with no frame run, so the French culture, whose decimal
		// separator is a comma, only has to be in place during Load.
		CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
		Host.Load("Title");
		CultureInfo.CurrentCulture = culture;
		Assert.Equal(("Title | HiScore: 00000000", 1f, 1f), (Program.State(), Player.bgmVolume, Player.seVolume));
	}

	[Fact]
	public void ModelsCycleEvery6Point5SecondsWithAnEffectAndShurikenSpin()
	{
		Frames.Scene("Title");
		Frames.Run(10);
		foreach (var s in new[] { "syuriken0", "syuriken1" })
			Assert.Equal(40 * 10 / 60f, 2 * MathF.Asin(Obj(s).transform.rotation.z) / Mathf.Deg2Rad, 3);
		foreach (var (before, after) in new[] { ("shinobu0", "shinobu1"), ("shinobu1", "shinobu2"), ("shinobu2", "shinobu0") })
		{
			// Checks fall at 380 and 400 frames (about 6.33 s and 6.67 s) around the 6.5 s switch.
			// The next checks fall around 13 s and 19.5 s. Just before each switch exactly one
			// ParticleSystem is in the scene.
			Frames.Run(370);
			Assert.Equal(before, Shown());
			Assert.Single(Host.Scene<ParticleSystem>());
			Frames.Run(20);
			Assert.Equal(after, Shown());
		}
	}

	[Fact]
	public void PlaySoundsAtSeVolumeFadesForASecondIgnoringPressesThenLoadsGame()
	{
		Frames.Scene("Title");
		Frames.Run(1);
		Player.seVolume = 0.3f;
		var audio = Obj("Title").GetComponent<AudioSource>();
		Program.Run("click Play");
		Assert.Equal((true, "decide", 0.3f), (audio.isPlaying, audio.lastStarted.name, audio.volume));
		audio.Stop();
		// The sound was stopped by hand, so a second click that played anything would show here.
		Program.Run("click Play");
		Assert.False(audio.isPlaying);
		Frames.Run(28);
		// Half a second in, the fade image is partly opaque.
		Assert.InRange(Obj("fadeImage").GetComponent<Image>().color.a, 0.1f, 0.99f);
		Frames.Run(28);
		Assert.Equal("Title", Host.scene);
		Frames.Run(3); // 61 frames in all: sixty steps of 1/60 s add up to just under 1 s
		Assert.Equal("Game", Host.scene);
		Assert.DoesNotContain("GAME OVER", Program.State());
	}

	[Fact]
	public void QuitSoundsFadesForASecondThenQuits()
	{
		Frames.Scene("Title");
		Frames.Run(1);
		Program.Run("click Quit");
		Assert.True(Obj("Title").GetComponent<AudioSource>().isPlaying);
		Frames.Run(29);
		Assert.InRange(Obj("fadeImage").GetComponent<Image>().color.a, 0.1f, 0.99f);
		Frames.Run(28);
		// 58 frames in, the quit has not happened yet. It has after 61 frames, once a full second
		// has passed.
		Assert.False(Host.quit);
		Frames.Run(3);
		Assert.True(Host.quit);
	}

	[Fact]
	public void ConfigLoadsTheConfigSceneAtOnce()
	{
		Frames.Scene("Title");
		Frames.Run(1);
		Program.Run("click Config");
		Assert.Equal("Config", Host.scene);
	}

	[Fact]
	public void SlidersStartAtVolumesAndSetThemSePlayingASampleOnChange()
	{
		(Player.bgmVolume, Player.seVolume) = (0.25f, 0.5f);
		Frames.Scene("Config");
		Frames.Run(1);
		var se = Obj("seSource").GetComponent<AudioSource>();
		// No sample has played before any slider moves.
		Assert.Equal(("Config | BGM: 0.25 | SE: 0.5", null), (Program.State(), se.lastStarted));
		Program.Run("slide BGM 0.75");
		Program.Run("slide SE 0.3");
		// The SE sample source takes the new SE volume.
		Assert.Equal((0.75f, 0.3f, 0.3f), (Player.bgmVolume, Player.seVolume, se.volume));
		Assert.Contains(se.lastStarted, Host.Scene<Config>().Single().seClips);
	}

	[Fact]
	public void ExitWritesVolumesToTheIniAndTitleKeepsThemWithoutReading()
	{
		Frames.SaveVolumesOnConfig();
		Assert.Equal(("Title | HiScore: 00000000", "[ShinobuChan]\nBGM=0.25\nSE=0.5\n"), (Program.State(), File.ReadAllText(Frames.Ini)));
		// With the file gone, a reread would give the defaults of 1. Keeping 0.25 and 0.5 after
		// the next frame shows that Title did not read it, and the flag is expected back to false.
		File.Delete(Frames.Ini);
		Frames.Run(1);
		Assert.Equal((0.25f, 0.5f, false), (Player.bgmVolume, Player.seVolume, Title.beforeConfigFlag));
	}
}
