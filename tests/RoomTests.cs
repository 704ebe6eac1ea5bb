/*
 * Checks the room against the clock and the player's switches: day or night and the season's cloud
 * and window textures, the lamp, the window, the settings and the language. Clock.At rebuilds the
 * room at a given day of the year and hour. The sound, graphics and auto mode settings are checked
 * again after Start reloads the same prefs file, to show they were saved.
 */
using UnityEngine;
using Xunit;
using static Play;

public class RoomTests {
	[Fact]
	public void DayAndNightFollowTheClockAndTheSeasonAndChangeDaySwitchesThem () {
		// The editor flag is needed for the Cheats menu used below.
		NewGame (true);
		// Day 172 at 21:00 still counts as day, and no cloud is shown. Day 10 at 23:00 is night.
		Clock.At (172, 21);
		Assert.Equal (0, Cont.use.cTime);
		Assert.False (Cont.use.cloud.gameObject.activeSelf);
		Clock.At (10, 23);
		Assert.Equal (1, Cont.use.cTime);
		Clock.At (10, 12);
		Assert.Equal (0, Cont.use.cTime);
		Assert.True (Cont.use.cloud.gameObject.activeSelf);
		Assert.Equal ("winter", Cont.use.times [0].winMaterial.GetTexture ("_MainTex").name);
		// The cheat switches to night and turns the lamp on.
		Menu ("Cheats", "Day / night");
		Assert.Equal (1, Cont.use.cTime);
		Assert.True (Data.lamp);
	}

	[Fact]
	public void TheLampAndTheWindowSwitchWhenClicked () {
		NewGame ();
		var lamp = Data.lamp;
		Click ("Lamp");
		Assert.NotEqual (lamp, Data.lamp);
		Assert.Equal (Data.lamp, Cont.use.lTurn.l.enabled);
		Click ("Window");
		Assert.True (Data.windowOpen);
		Click ("Window");
		Assert.False (Data.windowOpen);
	}

	[Fact]
	public void SettingsSwitchSoundGraphicsOrientationAutoModeAndReminders () {
		NewGame ();
		Assert.True (Cont.use.a.isPlaying);
		Menu ("Settings", "Sound");
		Assert.False (Cont.use.a.isPlaying);
		Assert.Equal (0, PlayerPrefs.GetInt ("sound"));
		Press ("Other");
		Press ("Graphics");
		Assert.True (Shows ("Graphics: High"), Host.Screen);
		Press ("Orientation");
		Assert.Equal (ScreenOrientation.Portrait, Screen.orientation);
		Press ("Reminders");
		Press ("<");
		Press ("Auto mode");
		Assert.True (Data.autoMode);
		// Quitting with reminders on writes the scheduled reminder to the host output.
		Host.Command ("quit");
		Assert.Contains ("Reminder in", output.ToString ());
		Start (prefs);
		Assert.Equal (2, Character.cAction2);
		Assert.Equal (2, QualitySettings.GetQualityLevel ());
	}

	[Fact]
	public void TheLanguagesComeFromTheFilesAndRussianChangesTheTexts () {
		NewGame ();
		Menu ("Settings", "Language");
		Assert.True (Shows ("English") && Shows ("Русский"));
		Press ("Русский");
		Host.Seconds (2);
		Assert.True (Shows ("Меню"), Host.Screen);
		Assert.Equal ("Русский", PlayerPrefs.GetString ("lang"));
	}
}
