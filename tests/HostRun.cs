// Runs the host as its own process (the game keeps static state, as a player would) with a
// command script and a save folder, and returns what it printed; a script exception fails the run.
using System;
using System.Diagnostics;
using System.IO;

public static class HostRun
{
	public static string NewSaveFolder()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	public static string Run(string commands, string saveFolder = null, string scene = null)
	{
		string script = Path.GetTempFileName();
		File.WriteAllText(script, commands);
		var info = new ProcessStartInfo("dotnet", string.Format("\"{0}\" --data \"{1}\"{3} \"{2}\"",
			Path.Combine(AppContext.BaseDirectory, "Host.dll"), saveFolder ?? NewSaveFolder(), script, scene == null ? "" : " --scene " + scene))
		{ RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = AppContext.BaseDirectory };
		using (var p = Process.Start(info))
		{
			string exceptions = "";
			p.ErrorDataReceived += (s, e) => { if (e.Data != null && e.Data.StartsWith("[exception]")) exceptions += e.Data + "\n"; };
			p.BeginErrorReadLine();
			string output = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			Xunit.Assert.Equal("", exceptions);
			return output;
		}
	}
}
