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

	public static BBCharacter character { get { return BBGameController.instance.character; } }

	public static string newDataPath()
	{
		return Path.Combine(Path.GetTempPath(), "gamebook-tests", Guid.NewGuid().ToString("N"));
	}

	public static string boot()
	{
		return boot(newDataPath());
	}

	/// <summary>A fresh start, then New Adventure; returns the data folder.</summary>
	public static string newAdventure()
	{
		string data = boot();
		run("click NewAdventure");
		return data;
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

	/// <summary>A record of key, value pairs, as the book's JSON gives them.</summary>
	public static BBHashTable record(params object[] pairs)
	{
		BBHashTable r = new BBHashTable();
		for (int i = 0; i < pairs.Length; i += 2) r[pairs[i]] = pairs[i + 1];
		return r;
	}
}
