using System;
using UnityEngine;

/// <summary>
/// Starts the gamebook: boots the preload scene, then reads one command a line until quit or end of input.
/// Data folder: ./data, or the GAMEBOOK_DATA setting.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		string dataPath = Environment.GetEnvironmentVariable("GAMEBOOK_DATA");
		Host.boot(string.IsNullOrEmpty(dataPath) ? "data" : dataPath);
		string line;
		while (!EngineHost.quitRequested && (line = Console.ReadLine()) != null)
		{
			string output = Host.run(line);
			if (output.Length > 0) Console.Write(output.EndsWith("\n") ? output : output + "\n");
		}
		if (!EngineHost.quitRequested) Application.Quit();
		return 0;
	}
}
