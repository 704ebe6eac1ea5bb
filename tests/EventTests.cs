using UnityEngine;
using Xunit;
using static G;

public class EventTests {
	// Leaves only event e to happen today, then starts the game again and waits for it.
	static void Only (int e, int first = 5) {
		for (int i = 0; i < D.events.Length; i++)
			D.events [i] = i == e ? 0 : 5;
		D.events [0] = e == 0 ? 0 : first;
		D.allTime = 1e6;
		D.money = 5000;
		D.lastEventDay = 0;
		Restart ();
		Host.Seconds (10);
	}

	[Fact]
	public void ANewDayPaysTheGiftWithANootropicEveryThirdDayAndASkippedDayResetsIt () {
		NewGame ();
		D.giftNum = 2;
		Restart (86400);
		Assert.True (Shows ("Gift of the day: 3") && Shows ("+100 ₽") && Shows ("+1 nootropic"), Host.Screen);
		Assert.Equal (2, D.nootrop);
		Host.Seconds (3);
		Assert.Equal (600, D.money);
		for (int i = 0; i < 3; i++)
			P.states [i].current = 259200;
		Restart (2 * 86400);
		Assert.Equal (0, D.giftNum);
	}

	[Fact]
	public void AnEventHappensOnlyWhenItsConditionsHold () {
		NewGame ();
		D.windowOpen = true;
		Only (3);
		Assert.Equal (0, D.cEvent);
		D.windowOpen = false;
		D.loan.num = 1;
		D.loan.timer = 1e6f;
		Only (2, 0);
		Assert.Equal (0, D.cEvent + D.doorEvent);
		Only (0);
		Assert.Equal (0, D.doorEvent);
		D.loan.num = 0;
		Only (2);
		Assert.Equal (3, D.cEvent);
	}

	[Fact]
	public void TheStuffyRoomIsAnsweredByOpeningTheWindow () {
		NewGame ();
		Only (3);
		Assert.True (Shows ("The air in the room is stuffy."), Host.Screen);
		Press ("Open the window");
		Assert.True (D.windowOpen && Shows ("Fresh air!"), Host.Screen);
		Assert.Equal (1, D.events [3]);
		Assert.Equal (TimeCont.use.time [1], D.lastEventDay);
	}

	[Fact]
	public void DoorEventsBringTheSpiceTheCoffeeMachineAndTheCandy () {
		NewGame ();
		Only (6);
		Assert.True (Shows ("Knock-knock"));
		Press ("Close");
		Click ("Door");
		Press ("Take it");
		Assert.True (D.spice && Shows ("You put the spice on the shelf."));
		Press ("Close");
		Assert.False (Cont.use.door.open);
		Only (13);
		Press ("Close");
		Click ("Door");
		Press ("Take it");
		Assert.True (D.coffeeMachine && Cont.use.specialObjects [2].activeSelf);
		Only (15);
		Press ("Close");
		Click ("Door");
		Press ("Eat");
		Assert.Equal (1, D.events [15]);
	}

	[Fact]
	public void AnUnfinishedEventComesBackAtTheNextStartAndTheRollIsKept () {
		NewGame ();
		D.cEvent = 9;
		Restart ();
		Press ("Take it");
		Assert.True (D.eat.stat && Cont.use.eatBag.activeSelf);
		Assert.Equal (2, D.cEat);
		Assert.Equal (0, D.cEvent);
	}

	[Fact]
	public void TheNeighbourBorrowsAndPaysBackAtTheDoorOrNot () {
		NewGame ();
		Only (0);
		Press ("Close");
		Click ("Door");
		Press ("Yes");
		Host.Seconds (3);
		Assert.Equal (4500, D.money);
		Assert.Equal (1, D.loan.num);
		Press ("Close");
		EventsCont.use.loans [0].coof = 100;
		D.loan.timer = 0;
		Host.Seconds (1);
		Assert.True (Shows ("The neighbour has brought your money back."), Host.Screen);
		Press ("Close");
		Click ("Door");
		Host.Seconds (3);
		Assert.Equal (5200, D.money);
		Assert.Equal (0, D.loan.num);
		D.events [1] = 0;
		D.loan.num = 2;
		D.loan.timer = 0;
		EventsCont.use.loans [1].coof = -1;
		Host.Seconds (1);
		Assert.True (Shows ("The 2000 ₽ are gone."), Host.Screen);
		Assert.Equal (0, D.loan.num);
	}
}
