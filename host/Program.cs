// The start: does the Unity player's part. It registers the scenes' builders, loads scene 0
// ("MainMenu"), runs frames and takes typed commands, one a line, from standard input or a file.
// Usage: dotnet run --project host -- [--data DIR] [--scene NAME] [COMMANDFILE]
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string data = Path.Combine(Path.GetTempPath(), "game-host-data"), file = null, scene = null;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
			else if (args[i] == "--scene" && i + 1 < args.Length) scene = args[++i];
			else file = args[i];
		}
		var player = new Player(data, scene);
		TextReader input = file == null ? Console.In : new StreamReader(file);
		string line;
		while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
			player.Run(line);
		Engine.Quit();
		return 0;
	}
}
