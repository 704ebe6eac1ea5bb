/*
 * Tests the character's three states, its actions, the ads, death and revival, and the store
 * purchases. Each test drives the game through the text host and checks the numbers on the static
 * Character and Data. Waits are given in game seconds of 20 frames each, so the ranges in the
 * assertions allow for whole-frame rounding. Store.answerPaid is switched on only inside
 * try/finally, so a failing press cannot leave later tests with a store that pays.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static Play;

public class LifeTests {
	[Fact]
	public void StatesFallWorkEarnsSleepRestoresEnergyAndRestRaisesMood () {
		NewGame ();
		// All three states start at 100000, so both falls and rises can be measured against that
		// value.
		for (int i = 0; i < 3; i++)
			Character.states [i].current = 100000;
		Host.Command ("wait 100");
		// Over 100 s, which is 2000 frames, state 1 should lose between 100 and 110.
		Assert.InRange (Character.states [1].current, 99890, 99900);
		Click ("PC");
		Press ("Work");
		Assert.True (Shows ("Work") && Character.cAction == 2);
		var m = Data.money;
		Host.Command ("wait 100");
		// Working for 100 s should earn 4 to 6 roubles.
		Assert.InRange (Data.money, m + 4, m + 6);
		Click ("Bed");
		Press ("Sleep");
		Host.Command ("wait 100");
		// Sleeping raises state 1 by 100 to 200 over the same 100 s, and sets cAction to 3.
		Assert.InRange (Character.states [1].current, 100100, 100200);
		Assert.Equal (3, Character.cAction);
		Click ("PC");
		Press ("Rest");
		Host.Command ("wait 100");
		Assert.InRange (Character.states [2].current, 100000, 100400);
	}

	[Fact]
	public void ANootropicDoublesTheSpeedForADayAndCoffeeComesAfterAnAd () {
		NewGame ();
		Click ("PC");
		Press ("Work");
		// "(blank)" is a button with no text, such as a texture button whose texture is null or
		// has an empty name.
		Press ("(blank)");
		Press ("Nootropic");
		Press ("Eat (you have 1)");
		Assert.Equal (0, Data.nootrop);
		Assert.True (Shows ("Time left: 1 day."));
		var m = Data.money;
		Host.Command ("wait 100");
		// With the nootropic, 100 s of work earns 9 to 11 roubles, about twice the usual 4 to 6.
		Assert.InRange (Data.money, m + 9, m + 11);
		// Zeroing speedTime ends the boost, so the ad offer for the next boost can be reached.
		Data.speedTime = 0;
		Press ("Close");
		Press ("X1");
		Press ("Watch an ad");
		Assert.Contains ("Ad shown", output.ToString ());
		// The host sends OnApplicationPause true and then false to every active behaviour, so the
		// ad counts as watched and its reward is checked one second later.
		Host.Command ("pause");
		Host.Command ("resume");
		Host.Seconds (1);
		Assert.InRange (Data.speedTime, 3500, 3600);
	}

	[Fact]
	public void AnAdPaysTenRoubles () {
		NewGame ();
		Press ("(blank)");
		Press ("Close");
		Assert.False (Shows ("Watch an ad"));
		Press ("(blank)");
		// Only the second opening of the panel offers the ad, and its reward of 10 takes the money
		// from 500 to 510.
		Press ("Watch an ad 10₽");
		Host.Command ("pause");
		Host.Command ("resume");
		Host.Seconds (1);
		Assert.True (Shows ("+10 ₽"));
		Assert.Equal (510, Data.money);
	}

	[Fact]
	public void AStateAtZeroKillsAndTheDeadReviveByCountByNootropicsOrNotAtAll () {
		NewGame (true);
		// lastEventDay is set to today so that no daily event gets in the way of the death screen.
		Data.lastEventDay = TimeCont.use.time [1];
		// 90000 × 3 = 270000 s, that is 3 days (259200 s) plus 10800 s, which the screen shows as
		// 3 days, 3 hours.
		Restart (90000 * 3);
		Assert.True (Character.dead);
		Assert.True (Shows ("You were away for 3 days, 3 hours") && Shows ("Cause: Satiety"), Host.Screen);
		Press ("Revive");
		Host.Seconds (4);
		Assert.False (Character.dead);
		Assert.True (Shows ("One revival used."));
		// The revival by count refills each state to 259200 and leaves the money at 250.
		Assert.Equal (new float[] { 259200, 259200, 259200 }, Data.states);
		Assert.Equal (250, Data.money);
		Press ("Close");
		Menu ("Cheats", "Kill");
		Host.Seconds (2);
		Assert.True (Character.dead);
		Press ("Revive");
		// The paid revival goes to the store stub, which refuses every purchase while answerPaid
		// is false.
		Press ("One revival");
		Assert.True (Shows ("Payment failed"));
		Data.nootrop = 3;
		Press ("Close");
		Press ("Revive");
		// With 3 nootropics the revival by nootropics is offered and uses all three.
		Press ("Eat Nootropic (3 - you have 3)");
		Host.Seconds (4);
		Assert.False (Character.dead);
		Assert.Equal (0, Data.nootrop);
	}

	[Fact]
	public void PurchasesAreRefusedUnpaidAndAPaidCatComesBackInANewGame () {
		NewGame ();
		Menu ("Donate", "Close", "Cat");
		Assert.True (Shows ("Payment failed"));
		Assert.False (Data.cat);
		Press ("Close");
		Store.answerPaid = true;
		try {
			// Press sits inside try/finally so that answerPaid is reset even if the press throws.
			Press ("Cat");
		} finally {
			Store.answerPaid = false;
		}
		Host.Seconds (2);
		Assert.True (Data.cat && Cont.use.catObject.gameObject.activeSelf);
		// The paid cat is also recorded in PlayerPrefs, and the test expects '1' at index 20 of
		// that string.
		Assert.Equal ('1', PlayerPrefs.GetString ("assembly-info") [20]);
		Press ("Close");
		Menu ("New game");
		Host.Seconds (2);
		// After a new game the cat is still owned, and the setup asks for a name again.
		Assert.True (Data.cat && Shows ("What is your name?"));
		Press ("Next");
		Press ("Next");
		Press ("Start");
		Click ("Cat");
		// "type 1 Murka" puts the text into the first text field drawn in the next frame, which
		// here is the cat's name.
		Host.Command ("type 1 Murka");
		Assert.Equal ("Murka", Data.catName);
	}
}
