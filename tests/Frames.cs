// Shared by the tests: they run one at a time, since the engine stand-in is one static world.
using System.Collections.Generic;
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
}
