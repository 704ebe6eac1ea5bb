/*
 * Tests the daily gift and the day's events by driving the game through the text host and reading
 * the static game state. Each test starts with NewGame. Only rewrites Data.events so that just one
 * event is due, then restarts and waits. The test then presses the numbered buttons and clicks
 * scene objects, and checks Data fields and the screen text. Because Data and the engine are
 * static, each step reads the state that the previous step left behind.
 */
using UnityEngine;
using Xunit;
using static Play;

public class EventTests {
	// Leaves only event e to happen today, then starts the game again and waits for it.
	static void Only (int e, int first = 5) {
		// Every event except e gets 5 and e gets 0. Slot 0 is then overwritten with first, so Only
		// (2, 0) leaves both event 2 and event 0 at 0.
		for (int i = 0; i < Data.events.Length; i++)
			Data.events [i] = i == e ? 0 : 5;
		Data.events [0] = e == 0 ? 0 : first;
		Data.allTime = 1e6;
		Data.money = 5000;
		Data.lastEventDay = 0;
		Restart ();
		// Ten seconds is 200 frames of 0.05 s, which gives the restarted game time to bring up the
		// forced event.
		Host.Seconds (10);
	}

	[Fact]
	public void ANewDayPaysTheGiftWithANootropicEveryThirdDayAndASkippedDayResetsIt () {
		NewGame ();
		Data.giftNum = 2;
		Restart (86400);
		// giftNum 2 becomes 3 after a restart one day (86400 s) later, and the screen must show
		// both rewards.
		Assert.True (Shows ("Gift of the day: 3") && Shows ("+100 ₽") && Shows ("+1 nootropic"), Host.Screen);
		Assert.Equal (2, Data.nootrop);
		Host.Seconds (3);
		// The money reaches 600 only after the three-second wait, so the gift is paid after it is
		// shown.
		Assert.Equal (600, Data.money);
		for (int i = 0; i < 3; i++)
			Character.states [i].current = 259200;
		// A two-day absence skips a day, and the assertion expects the gift counter back at 0. The
		// states are refilled first so the character is still alive for that restart.
		Restart (2 * 86400);
		Assert.Equal (0, Data.giftNum);
	}

	[Fact]
	public void AnEventHappensOnlyWhenItsConditionsHold () {
		NewGame ();
		Data.windowOpen = true;
		// With the window already open, forcing event 3 must start no event, so cEvent stays 0.
		Only (3);
		Assert.Equal (0, Data.cEvent);
		Data.windowOpen = false;
		Data.loan.num = 1;
		Data.loan.timer = 1e6f;
		// While a loan is outstanding, forcing events 2 and 0 together must open neither a current
		// event nor a door event.
		Only (2, 0);
		Assert.Equal (0, Data.cEvent + Data.doorEvent);
		Only (0);
		Assert.Equal (0, Data.doorEvent);
		Data.loan.num = 0;
		// With the loan cleared, the same forced event 2 does start, and the assertion expects it
		// stored as cEvent 3.
		Only (2);
		Assert.Equal (3, Data.cEvent);
	}

	[Fact]
	public void TheStuffyRoomIsAnsweredByOpeningTheWindow () {
		NewGame ();
		Only (3);
		Assert.True (Shows ("The air in the room is stuffy."), Host.Screen);
		Press ("Open the window");
		Assert.True (Data.windowOpen && Shows ("Fresh air!"), Host.Screen);
		// Answering marks event 3 with 1 and records the current day from TimeCont as
		// lastEventDay.
		Assert.Equal (1, Data.events [3]);
		Assert.Equal (TimeCont.use.time [1], Data.lastEventDay);
	}

	[Fact]
	public void DoorEventsBringTheSpiceTheCoffeeMachineAndTheCandy () {
		NewGame ();
		Only (6);
		Assert.True (Shows ("Knock-knock"));
		// Each door event is closed first and then answered by clicking the Door object. Each Only
		// call restarts the game, so one event does not carry over into the next.
		Press ("Close");
		Click ("Door");
		Press ("Take it");
		Assert.True (Data.spice && Shows ("You put the spice on the shelf."));
		Press ("Close");
		Assert.False (Cont.use.door.open);
		Only (13);
		Press ("Close");
		Click ("Door");
		Press ("Take it");
		// The coffee machine must both set its flag and show the third special object.
		Assert.True (Data.coffeeMachine && Cont.use.specialObjects [2].activeSelf);
		Only (15);
		Press ("Close");
		Click ("Door");
		Press ("Eat");
		Assert.Equal (1, Data.events [15]);
	}

	[Fact]
	public void AnUnfinishedEventComesBackAtTheNextStartAndTheRollIsKept () {
		NewGame ();
		// cEvent is set before the restart, so the same event must come back on the next start.
		Data.cEvent = 9;
		Restart ();
		Press ("Take it");
		Assert.True (Data.eat.stat && Cont.use.eatBag.activeSelf);
		// Taking the bag leaves cEat at 2 and clears cEvent.
		Assert.Equal (2, Data.cEat);
		Assert.Equal (0, Data.cEvent);
	}

	[Fact]
	public void TheNeighbourBorrowsAndPaysBackAtTheDoorOrNot () {
		NewGame ();
		Only (0);
		Press ("Close");
		Click ("Door");
		Press ("Yes");
		Host.Seconds (3);
		// Only set the money to 5000, so lending at the door leaves 4500.
		Assert.Equal (4500, Data.money);
		Assert.Equal (1, Data.loan.num);
		Press ("Close");
		// Setting coof to 100 and the timer to 0 makes the first loan fall due one second later.
		EventsCont.use.loans [0].coof = 100;
		Data.loan.timer = 0;
		Host.Seconds (1);
		Assert.True (Shows ("The neighbour has brought your money back."), Host.Screen);
		Press ("Close");
		Click ("Door");
		Host.Seconds (3);
		// Collecting at the door raises the money from 4500 to 5200, which is 700 back on the 500
		// lent, and clears the loan.
		Assert.Equal (5200, Data.money);
		Assert.Equal (0, Data.loan.num);
		Data.events [1] = 0;
		Data.loan.num = 2;
		Data.loan.timer = 0;
		// For the second loan, coof -1 and a zero timer make the money lost, and loan.num is
		// cleared all the same.
		EventsCont.use.loans [1].coof = -1;
		Host.Seconds (1);
		Assert.True (Shows ("The 2000 ₽ are gone."), Host.Screen);
		Assert.Equal (0, Data.loan.num);
	}
}
