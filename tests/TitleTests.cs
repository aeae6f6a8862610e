using System.IO;
using UnityEngine;
using Xunit;

public class TitleTests
{
	[Fact]
	public void StartReadsTheIniAndShowsTheHiScore()
	{
		Frames.Scene("Title");
		Directory.CreateDirectory(Path.Combine(Frames.Home, "Documents/exampledev"));
		File.WriteAllText(Path.Combine(Frames.Home, "Documents/exampledev/shinobu.ini"), "[ShinobuChan]\nBGM=0.25\nHISCORE=1234\n");
		Frames.Run(1);
		Assert.Equal("Title | HiScore: 00001234", Program.State());
		Assert.Equal((0.25f, 1f), (Player.bgmVolume, Player.seVolume));
	}
}
