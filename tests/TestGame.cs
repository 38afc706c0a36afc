using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Boots the program as the start does, in a fresh data folder, and drives it with the start's commands.</summary>
public static class TestGame
{
	public static List<string> log = new List<string>();

	public static string boot()
	{
		return boot(Path.Combine(Path.GetTempPath(), "gamebook-tests", Guid.NewGuid().ToString("N")));
	}

	/// <summary>Boots again on an existing data folder (a restart of the program).</summary>
	public static string boot(string dataPath)
	{
		log.Clear();
		EngineHost.log = line => log.Add(line);
		Host.boot(dataPath);
		return dataPath;
	}

	/// <summary>Runs the commands; returns what the last one printed.</summary>
	public static string run(params string[] commands)
	{
		string output = "";
		foreach (string command in commands) output = Host.run(command);
		return output;
	}

	public static string screen()
	{
		return Host.screen();
	}
}
