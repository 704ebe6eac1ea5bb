using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Drives the game as the start joins it: scenes from Game.Scenes, frames and touches through the text host.
static class Play {
	static bool scenes;
	public static string prefs;
	public static StringWriter output;
	public static GameData Data => Cont.use.data;
	public static Player Character => Cont.use.player;

	// A new player (fresh PlayerPrefs) who has gone through the tutorial.
	public static void NewGame (bool editor = false) {
		Start (Path.Combine (Path.GetTempPath (), Guid.NewGuid () + ".json"), editor);
		Press ("Next");
		Press ("Next");
		Press ("Start");
	}

	public static void Start (string file, bool editor = false) {
		if (!scenes)
			Game.Scenes ();
		scenes = true;
		Host.Reset ();
		Host.Out = output = new StringWriter ();
		Localization.use = null;
		Environment.SetEnvironmentVariable ("PLAYERPREFS", prefs = file);
		Application.isEditor = editor;
		Application.LoadLevel (0);
		Host.Seconds (2);
	}

	// Quits (the game saves), moves the saved date back by the time away, and starts again.
	public static void Restart (int away = 0) {
		Host.Command ("quit");
		var t = DateTime.Now.AddSeconds (-away);
		PlayerPrefs.SetString ("date", string.Join (";", t.Year, t.DayOfYear, t.Hour, t.Minute));
		Start (prefs, Application.isEditor);
	}

	public static void Press (string text) => Assert.True (Host.Press (text), text + " is not on the screen:\n" + Host.Screen);

	public static void Click (string name) => Host.Command ("click " + name);

	public static void Menu (params string[] path) {
		Press ("Menu");
		foreach (var p in path)
			Press (p);
	}

	public static bool Shows (string text) => Host.Screen.Contains (text);
}

static class Clock {
	// Builds the room again as the clock shows that day of the year and hour (the loading is kept).
	public static void At (int day, int hour) {
		Application.LoadLevel (1);
		TimeCont.use.time = new[] { 2026, day, hour, 0 };
		Host.Seconds (1);
	}
}
