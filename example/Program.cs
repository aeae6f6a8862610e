// The example: does the engine's part for the game's scenes on the stand-ins. It loads Title and
// runs frames from standard input, one line at a time:
//   KEYS... [N]       hold these keys (KeyCode names) and buttons (Fire1-Fire4) for N frames of 1/60 s
//   click NAME        press the scene's button NAME
//   slide NAME VALUE  move the scene's slider NAME to VALUE
// After each line it prints the scene's name, its active, enabled Texts and its active Sliders.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	public static void Main()
	{
		// The game keeps its INI file under Documents, which the engine's platform always has.
		Directory.CreateDirectory(Path.Combine(Environment.GetEnvironmentVariable("HOME") ?? ".", "Documents"));
		Scenes.Register();
		Host.Load("Title");
		string line;
		while (!Host.quit && (line = Console.ReadLine()) != null) Console.WriteLine(Run(line));
	}

	static readonly string[] buttons = { "Fire1", "Fire2", "Fire3", "Fire4" };

	public static string Run(string line)
	{
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		int frames = 1;
		string[] held = new string[0];
		if (words.Length > 1 && (words[0] == "click" || words[0] == "slide"))
		{
			if (words[0] == "click")
			{
				var button = Host.Scene<Button>().FirstOrDefault(b => b.name == words[1] && b.gameObject.activeInHierarchy);
				if (button == null) return "no button " + words[1];
				button.onClick();
			}
			else
			{
				var slider = Host.Scene<Slider>().FirstOrDefault(s => s.name == words[1] && s.gameObject.activeInHierarchy);
				if (slider == null || words.Length < 3 || !float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out var value))
					return "no slider " + words[1] + " or no value";
				slider.value = value;
			}
		}
		else
		{
			if (words.Length > 0 && int.TryParse(words[^1], out frames)) words = words[..^1];
			else frames = 1;
			var unknown = words.FirstOrDefault(w => !buttons.Contains(w) && !Enum.TryParse<KeyCode>(w, out _));
			if (unknown != null) return "no key or button " + unknown;
			held = words;
		}
		for (int i = 0; i < frames && !Host.quit; i++)
		{
			Input.SetHeld(held);
			Host.Step(1 / 60f);
		}
		return State();
	}

	// The scene's name, then each active, enabled Text and each active Slider with its value.
	public static string State() => string.Join(" | ", new[] { Host.scene }
		.Concat(Host.Scene<Text>().Where(t => t.enabled && t.gameObject.activeInHierarchy).Select(t => $"{t.name}: {t.text.Replace('\n', ' ')}"))
		.Concat(Host.Scene<Slider>().Where(s => s.gameObject.activeInHierarchy).Select(s => $"{s.name}: {s.value.ToString("0.###", CultureInfo.InvariantCulture)}")));
}
