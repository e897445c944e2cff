// The start: does the engine's part for the game on the stand-in engine. It loads the first
// scene, reads one command a line from standard input (a key name, "hold KEY SECONDS",
// "wait SECONDS", "click TEXT", "type TEXT", "quit") and after each prints what a player would see.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	static int logShown;

	public static void Main(string[] args)
	{
		string prefs = args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "tank-game", "playerprefs.json");
		Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(prefs)));
		StandIn.ThrowOnError = false;
		StandIn.PrefsPath = prefs;
		StandIn.SceneBuilder = Scenes.Build;
		Console.WriteLine("PlayerPrefs file: " + Path.GetFullPath(prefs));
		StandIn.LoadLevel("GameStartScreen");
		StandIn.Frame();
		Show("start");
		string line;
		while (!StandIn.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(' ', 2);
			if (words[0] == "") continue;
			if (words[0] == "quit") break;
			string rest = words.Length > 1 ? words[1] : "";
			switch (words[0])
			{
				case "wait": StandIn.Run(float.Parse(rest)); break;
				case "hold":
					string[] hold = rest.Split(' ');
					StandIn.Press(hold[0]);
					StandIn.Run(float.Parse(hold[1]));
					StandIn.Release(hold[0]);
					StandIn.Frame();
					break;
				case "click": StandIn.Click(rest); Settle(); break;
				case "type": StandIn.Type(rest); StandIn.Frame(); break;
				default:
					StandIn.Press(line.Trim());
					StandIn.Frame();
					StandIn.Release(line.Trim());
					Settle();
					break;
			}
			Show(line.Trim());
		}
		if (StandIn.QuitRequested) Console.WriteLine("Application.Quit: the game quits.");
		PlayerPrefs.Save();
	}

	// Runs on 2 s, until the scene is quiet: the screens wait 1 s for their sounds before a load,
	// and menus take one step each 0.5 s.
	static void Settle()
	{
		for (int i = 0; i < 120 && !StandIn.QuitRequested; i++) StandIn.Frame();
	}

	static void Show(string command)
	{
		Console.WriteLine("> " + command);
		Console.WriteLine("  scene: " + Application.loadedLevelName + "  (time " + Time.time.ToString("0.00") + " s)");
		var textures = StandIn.Objects.Select(go => go.GetComponent<GUITexture>()).Where(t => t != null && t.enabled && t.texture != null);
		Console.WriteLine("  textures: " + string.Join(", ", textures.Select(t => t.gameObject.name + "=" + t.texture.name)));
		var texts = StandIn.Objects.Select(go => go.GetComponent<GUIText>()).Where(t => t != null && t.enabled && t.text != "");
		if (texts.Any()) Console.WriteLine("  texts: " + string.Join(", ", texts.Select(t => t.gameObject.name + "=\"" + t.text + "\"")));
		var tanks = StandIn.Objects.Where(go => go.tag == "Player");
		if (tanks.Any()) Console.WriteLine("  tanks: " + string.Join(", ", tanks.Select(go => go.name + " at " + go.transform.position)));
		foreach (string gui in StandIn.Gui) Console.WriteLine("  gui " + gui);
		if (StandIn.DrawnTextures.Count > 0) Console.WriteLine("  drawn: " + string.Join(" ", StandIn.DrawnTextures.Select(d => d.Key)));
		for (; logShown < StandIn.Logged.Count; logShown++) Console.WriteLine("  log: " + StandIn.Logged[logShown]);
	}
}
