using UnityEngine;
using Xunit;

// Title, Config and the game over share the one INI file, so what is saved is read at the next start.
public class IniTests
{
	// A new start of the program in the same home folder: the statics are as a new process has them.
	static void Restart()
	{
		(Player.bgmVolume, Player.seVolume, Player.hiscore, Title.beforeConfigFlag) = (1, 1, 0, false);
		Host.Load("Title");
	}

	[Fact]
	public void VolumesSavedOnConfigAreTheVolumesAtTheNextStart()
	{
		Frames.SaveVolumesOnConfig();
		Restart();
		Assert.Equal((0.25f, 0.5f), (Player.bgmVolume, Player.seVolume));
		Program.Run("click Config");
		Assert.Equal("Config | BGM: 0.25 | SE: 0.5", Program.Run(""));
	}

	[Fact]
	public void ANewHiScoreAtGameOverIsShownByTheNextTitle()
	{
		Frames.Scene("Title");
		Frames.Run(1);
		Program.Run("click Play");
		Frames.Run(91);
		Player.hiscore = 100;
		Player.score = 4321;
		for (int i = 0; i < 3; i++) { Frames.Run(1, "F1"); Frames.Run(240); }
		Restart();
		Assert.Equal("Title | HiScore: 00004321", Program.State());
	}
}
