/*
 * Tests for the menu features, driven through the Play helpers: server synchronisation, retrying a
 * failed download, the statistics, about and sites screens, editor-only cheats, encryption and
 * time texts. Each test begins with NewGame, which starts from a fresh prefs file, so any state
 * restored after a restart must come from that file or from the sync server. Tests that point the
 * game at a local server with the SYNC_SERVER variable clear it in a finally block, so a failing
 * assert cannot leak the address into later tests.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;
using static Play;

public class MenuTests {
	[Fact]
	public void TheSaveIsSyncedThroughTheServer () {
		var port = Port ();
		// The server assembly's entry point gets the port as its only argument and runs on a
		// background thread, so the thread cannot keep the test process alive.
		new Thread (() => Assembly.Load ("SyncServer").EntryPoint.Invoke (null, new object[] { new[] { "" + port } })) { IsBackground = true }.Start ();
		// Gives the server half a second to start listening before the game's first request.
		Thread.Sleep (500);
		Environment.SetEnvironmentVariable ("SYNC_SERVER", $"http://127.0.0.1:{port}/sync/");
		try {
			NewGame ();
			Data.name = "Anna";
			Menu ("About", "Synchronisation", "Close", "Settings", "Synchronisation", "Registration");
			Host.Command ("type 1 anna&co");
			Press ("OK");
			Assert.True (Shows ("Logged in as anna&co."), Host.Screen);
			Restart ();
			Assert.Equal ("Anna", Data.name);
			Menu ("About", "Synchronisation", "Close", "Settings", "Synchronisation", "Change password");
			Host.Command ("type 1 secret");
			Press ("OK");
			for (int i = 0; i < 3; i++)
				Press ("Close");
			// Starting work sets the action to 1 in the save, which the later login on a fresh
			// game must bring back.
			Click ("PC");
			Press ("Work");
			Host.Seconds (1);
			// A new prefs file means the name and action asserted after the second login can only
			// come from the server.
			NewGame ();
			Menu ("About", "Synchronisation", "Close", "Settings", "Synchronisation", "Registration");
			Host.Command ("type 1 anna&co");
			Press ("OK");
			Assert.True (Shows ("This login is taken."));
			Press ("Close");
			Press ("Log in");
			// In the login dialog, field 1 takes the password and field 2 the login, as the
			// successful attempt below shows.
			Host.Command ("type 1 wrong");
			Host.Command ("type 2 anna&co");
			Press ("OK");
			Assert.False (Shows ("Logged in"));
			Assert.True (Shows ("Wrong login or password."));
			Assert.False (Cont.use.CheckSync ());
			Press ("Close");
			Press ("Log in");
			Host.Command ("type 1 secret");
			Host.Command ("type 2 anna&co");
			Press ("OK");
			Assert.True (Shows ("Logged in as anna&co."));
			Restart ();
			Assert.Equal ("Anna", Data.name);
			Assert.Equal (1, Data.action);
			Menu ("About", "Synchronisation", "Close", "Settings", "Synchronisation", "Log out");
			// After logging out, the restart still shows action 1, so the local save is kept.
			Restart ();
			Assert.Equal (1, Data.action);
		} finally {
			Environment.SetEnvironmentVariable ("SYNC_SERVER", null);
		}
	}

	[Fact]
	public void ASaveThatFailedToDownloadIsFetchedAtTheNextStart () {
		NewGame ();
		Host.Command ("quit");
		// Puts a stored sync entry into the prefs of the game that has just quit, so the next
		// start tries to download.
		PlayerPrefs.SetString ("sync", "anna;pw;1;");
		var saves = new[] { PlayerPrefs.GetString ("pl"), PlayerPrefs.GetString ("date"), PlayerPrefs.GetString ("assembly-info") };
		int get2 = 0;
		var url = $"http://127.0.0.1:{Port ()}/";
		var server = new HttpListener ();
		server.Prefixes.Add (url);
		server.Start ();
		new Thread (() => {
			while (true) {
				var c = server.GetContext ();
				var name = c.Request.Url.AbsolutePath.Substring (1);
				// getNum.php answers "2". Any other path starting with "get" takes the digit at
				// index 3 minus '1' as the index into saves, so "get2.php" serves saves[1]. Every
				// other path gets empty text.
				var text = name == "getNum.php" ? "2" : name.StartsWith ("get") ? saves[name[3] - '1'] : "";
				// && binds tighter than ||, so get2 counts only get2.php requests, and only the
				// first of them fails with 500. Empty answers fail too.
				if (name == "get2.php" && get2++ == 0 || text == "")
					c.Response.StatusCode = 500;
				c.Response.Close (System.Text.Encoding.UTF8.GetBytes (text), false);
			}
		}) { IsBackground = true }.Start ();
		Environment.SetEnvironmentVariable ("SYNC_SERVER", url);
		try {
			Start (prefs);
			Restart ();
			// Two get2.php requests, the failed one at the first start and the retry at the
			// restart, prove the download was attempted again.
			Assert.Equal (2, get2);
		} finally {
			Environment.SetEnvironmentVariable ("SYNC_SERVER", null);
		}
	}

	static int Port () {
		// Port 0 lets the system choose a free port. The listener is stopped at once, so only the
		// number is used.
		var l = new TcpListener (IPAddress.Loopback, 0);
		l.Start ();
		var port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop ();
		return port;
	}

	[Fact]
	public void StatisticsAboutSitesNewGameAndQuit () {
		NewGame ();
		Data.name = "Anna";
		Menu ("Statistics");
		Assert.True (Shows ("Name: Anna") && Shows ("Time lived: "), Host.Screen);
		Press ("Close");
		Press ("About");
		Assert.True (Shows ("Version 1.0"));
		Press ("Close");
		Assert.False (Shows ("Our VK group"));
		Press ("Sites");
		Press ("Rate the game");
		// Opened links are written to the captured host output instead of a browser.
		Assert.Contains ("Open URL: https://play.google.com/", output.ToString ());
		Press ("<");
		Press ("New game");
		Host.Seconds (1);
		Assert.True (Shows ("What is your name?"));
		Assert.Equal ("", Data.name);
		Press ("Next");
		Press ("Next");
		Press ("Start");
		Menu ("Quit");
		Assert.True (PlayerPrefs.HasKey ("pl"));
	}

	[Fact]
	public void TheCheatsAreForTheEditorOnlyAndANextDayBringsTheGift () {
		NewGame ();
		Press ("Menu");
		Assert.False (Shows ("Cheats"));
		NewGame (true);
		Menu ("Cheats", "+500 ₽");
		// The starting 500 plus the +500 cheat gives 1000.
		Assert.Equal (1000, Data.money);
		Press ("Next day");
		Host.Seconds (2);
		Assert.True (Shows ("Gift of the day: 1"), Host.Screen);
	}

	[Fact]
	public void CryptAndDecryptRoundTrip () {
		NewGame ();
		var c = Cont.use.Crypt ("Привет, 42");
		Assert.NotEqual ("Привет, 42", c);
		Assert.Equal ("Привет, 42", Cont.use.Decrypt (c));
	}

	[Fact]
	public void TimeTextsUseThePluralFormsOfTheLanguage () {
		NewGame ();
		// 93660 seconds is 86400 + 7200 + 60, so 1 day, 2 hours, 1 minute, with singular and
		// plural words chosen per unit.
		Assert.Equal ("1 day, 2 hours, 1 minute.", Cont.use.TextTimer (93660));
		Assert.Equal ("59 seconds.", Cont.use.TextTimer (59));
		var ru = new[] { "день", "дня", "дней" };
		// Russian forms: 21 takes the first, 22 the second, and both 12 (a teen) and 25 take the
		// third.
		Assert.Equal ("день", Cont.use.TextCase (21, ru));
		Assert.Equal ("дня", Cont.use.TextCase (22, ru));
		Assert.Equal ("дней", Cont.use.TextCase (12, ru));
		Assert.Equal ("дней", Cont.use.TextCase (25, ru));
	}
}
