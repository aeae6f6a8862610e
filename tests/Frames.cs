// Shared by the tests: they run one at a time, since the engine stand-in is one static world.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Frames
{
	// Runs n frames of 1/60 s with the given keys and buttons held.
	public static void Run(int n, params string[] held)
	{
		for (int i = 0; i < n; i++) { Input.SetHeld(held); Host.Step(1 / 60f); }
	}

	// An empty scene, for components set up by a test.
	public static void Empty()
	{
		Host.Register("Empty", () => { });
		Host.Load("Empty");
		Time.timeScale = 1;
		Input.SetHeld(new string[0]);
	}

	public static string Home;
	// The INI file under that home.
	public static string Ini => Path.Combine(Home, "Documents/evmera/shinobu.ini");

	// Loads one of the example's scenes, with a new home folder (and its Documents) for the INI file.
	public static void Scene(string name)
	{
		Home = Directory.CreateTempSubdirectory().FullName;
		Directory.CreateDirectory(Path.Combine(Home, "Documents"));
		Environment.SetEnvironmentVariable("HOME", Home);
		Empty();
		Host.quit = false;
		Title.beforeConfigFlag = false;
		UnityEngine.Random.InitState(1);
		Scenes.Register();
		Host.Load(name);
	}

	// From Title to Config, where BGM is set to 0.25 and SE to 0.5 and saved with Exit.
	public static void SaveVolumesOnConfig()
	{
		Scene("Title");
		Run(1);
		Program.Run("click Config");
		Run(1);
		Program.Run("slide BGM 0.25");
		Program.Run("slide SE 0.5");
		Program.Run("click Exit");
	}
}
