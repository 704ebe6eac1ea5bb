using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static G;

public class LifeTests {
	[Fact]
	public void StatesFallWorkEarnsSleepRestoresEnergyAndRestRaisesMood () {
		NewGame ();
		for (int i = 0; i < 3; i++)
			P.states [i].current = 100000;
		Host.Command ("wait 100");
		Assert.InRange (P.states [1].current, 99890, 99900);
		Click ("PC");
		Press ("Work");
		Assert.True (Shows ("Work") && P.cAction == 2);
		var m = D.money;
		Host.Command ("wait 100");
		Assert.InRange (D.money, m + 4, m + 6);
		Click ("Bed");
		Press ("Sleep");
		Host.Command ("wait 100");
		Assert.InRange (P.states [1].current, 100100, 100200);
		Assert.Equal (3, P.cAction);
		Click ("PC");
		Press ("Rest");
		Host.Command ("wait 100");
		Assert.InRange (P.states [2].current, 100000, 100400);
	}

	[Fact]
	public void ANootropicDoublesTheSpeedForADayAndCoffeeComesAfterAnAd () {
		NewGame ();
		Click ("PC");
		Press ("Work");
		Press ("(blank)");
		Press ("Nootropic");
		Press ("Eat (you have 1)");
		Assert.Equal (0, D.nootrop);
		Assert.True (Shows ("Time left: 1 day."));
		var m = D.money;
		Host.Command ("wait 100");
		Assert.InRange (D.money, m + 9, m + 11);
		D.speedTime = 0;
		Press ("Close");
		Press ("X1");
		Press ("Watch an ad");
		Assert.Contains ("Ad shown", output.ToString ());
		Host.Command ("pause");
		Host.Command ("resume");
		Host.Seconds (1);
		Assert.InRange (D.speedTime, 3500, 3600);
	}

	[Fact]
	public void AnAdPaysTenRoubles () {
		NewGame ();
		Press ("(blank)");
		Press ("Close");
		Assert.False (Shows ("Watch an ad"));
		Press ("(blank)");
		Press ("Watch an ad 10₽");
		Host.Command ("pause");
		Host.Command ("resume");
		Host.Seconds (1);
		Assert.True (Shows ("+10 ₽"));
		Assert.Equal (510, D.money);
	}

	[Fact]
	public void AStateAtZeroKillsAndTheDeadReviveByCountByNootropicsOrNotAtAll () {
		NewGame (true);
		D.lastEventDay = TimeCont.use.time [1];
		Restart (90000 * 3);
		Assert.True (P.dead);
		Assert.True (Shows ("You were away for 3 days, 3 hours") && Shows ("Cause: Satiety"), Host.Screen);
		Press ("Revive");
		Host.Seconds (4);
		Assert.False (P.dead);
		Assert.True (Shows ("One revival used."));
		Assert.Equal (new float[] { 259200, 259200, 259200 }, D.states);
		Assert.Equal (250, D.money);
		Press ("Close");
		Menu ("Cheats", "Kill");
		Host.Seconds (2);
		Assert.True (P.dead);
		Press ("Revive");
		Press ("One revival");
		Assert.True (Shows ("Payment failed"));
		D.nootrop = 3;
		Press ("Close");
		Press ("Revive");
		Press ("Eat Nootropic (3 - you have 3)");
		Host.Seconds (4);
		Assert.False (P.dead);
		Assert.Equal (0, D.nootrop);
	}

	[Fact]
	public void PurchasesAreRefusedUnpaidAndAPaidCatComesBackInANewGame () {
		NewGame ();
		Menu ("Donate", "Close", "Cat");
		Assert.True (Shows ("Payment failed"));
		Assert.False (D.cat);
		Press ("Close");
		Store.answerPaid = true;
		try {
			Press ("Cat");
		} finally {
			Store.answerPaid = false;
		}
		Host.Seconds (2);
		Assert.True (D.cat && Cont.use.catObject.gameObject.activeSelf);
		Assert.Equal ('1', PlayerPrefs.GetString ("assembly-info") [20]);
		Press ("Close");
		Menu ("New game");
		Host.Seconds (2);
		Assert.True (D.cat && Shows ("What is your name?"));
		Press ("Next");
		Press ("Next");
		Press ("Start");
		Click ("Cat");
		Host.Command ("type 1 Murka");
		Assert.Equal ("Murka", D.catName);
	}
}
