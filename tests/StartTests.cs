/*
 * Tests the first start with its tutorial, and a save taken over time away. Restart writes the
 * saved date back by the given number of seconds, so values that decrease over time can be checked
 * after a restart.
 */
using UnityEngine;
using Xunit;
using static Play;

public class StartTests {
	[Fact]
	public void LoadingOpensMainAndANewGameRunsTheTutorialKeepingTheName () {
		// A new temp file name with .json added has no save yet, so the game opens at the name
		// question.
		Start (System.IO.Path.GetTempFileName () + ".json");
		Assert.Equal ("Main", Application.loadedLevelName);
		Assert.True (Shows ("What is your name?"), Host.Screen);
		Host.Command ("type 1 Anna");
		Press ("Next");
		Assert.True (Shows ("Satiety, energy and mood"));
		Press ("Next");
		Press ("Start");
		Assert.True (Shows ("Menu"));
		Restart ();
		Assert.Equal ("Anna", Data.name);
		Assert.False (Shows ("What is your name?"));
	}
}

public class SaveTests {
	[Fact]
	public void QuittingSavesAndTimeAwayLowersStatesAndOrderTimers () {
		NewGame ();
		Data.money = 1000;
		Click ("PC");
		Press ("Shop");
		Press ("Posters");
		Press ("Space poster");
		// An order timer starts at 43200 seconds (12 hours), less the few seconds the test takes.
		Assert.InRange (Data.shop [1].items [0].timer, 43190, 43200);
		Host.Seconds (2);
		Assert.Equal (700, Data.money);
		// The saved date is moved back one hour. The date keeps only minutes, so the ranges below
		// allow between 3590 and 3700 seconds.
		Restart (3600);
		Assert.True (Data.shop [1].items [0].order);
		Assert.InRange (Data.shop [1].items [0].timer, 43200 - 3700, 43200 - 3590);
		Assert.InRange (Character.states [0].current, 259200 - 3700, 259200 - 3590);
	}
}
