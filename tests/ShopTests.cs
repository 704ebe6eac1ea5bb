/*
 * Tests the shop: food bought with money and delivered to the door, the spice, arrivals from every
 * category and the order timer. Orders are paid for and then wait for a delivery time. Arrive
 * skips that wait by setting an item's order flag directly, and a click on the Door receives it.
 * State values are in seconds, so 259200 is three days, and ranges leave room for the seconds that
 * pass during a test.
 */
using UnityEngine;
using Xunit;
using static Play;

public class ShopTests {
	static void Order (string food) {
		Click ("PC");
		Press ("Food");
		Press (food);
		Press ("Yes");
	}

	[Fact]
	public void FoodIsOrderedWithMoneyDeliveredAtTheDoorAndEatenAtThePC () {
		NewGame ();
		// 100 is not enough for pizza, which costs 300 (1000 goes down to 700 below).
		Data.money = 100;
		Order ("Pizza");
		Assert.True (Shows ("You don't have enough money."));
		Assert.False (Data.eat.order);
		Press ("Close");
		Data.money = 1000;
		Order ("Pizza");
		Host.Seconds (3);
		Assert.True (Data.eat.order);
		Assert.Equal (700, Data.money);
		Press ("Close");
		// Waits long enough for the delivery to reach the door.
		Host.Command ("wait 600");
		Click ("Door");
		Host.Seconds (1);
		Assert.True (Data.eat.stat && Cont.use.eatBag.activeSelf);
		Character.states [0].current = 100000;
		Click ("PC");
		Press ("Work");
		// With food already at the door, ordering pizza again eats it instead of buying it.
		Order ("Pizza");
		Host.Seconds (2);
		// Eating adds 0.4 × 259200 = 103680 to satiety. The lower bound allows up to 20 points of
		// loss over the two seconds.
		Assert.InRange (Character.states [0].current, 100000 + 259200 * 0.4 - 20, 100000 + 259200 * 0.4);
		Assert.False (Data.eat.stat || Cont.use.eatBag.activeSelf);
	}

	[Fact]
	public void TheSpiceSpoilsTheMood () {
		NewGame ();
		Data.spice = true;
		Click ("PC");
		Press ("Spice");
		Host.Seconds (5);
		Assert.True (Shows ("That was no spice..."));
		// The spice leaves mood at half of 259200, give or take 10 for the seconds that pass.
		Assert.InRange (Character.states [2].current, 259200 / 2 - 10, 259200 / 2);
		Assert.False (Data.spice);
		Assert.Equal (6, Data.events [6]);
	}

	static void Arrive (int category, int item) {
		// Setting the order flag directly, with no timer, lets the item arrive within the next
		// second.
		Data.shop [category].items [item].order = true;
		Host.Seconds (1);
		Click ("Door");
	}

	[Fact]
	public void EveryCategoryArrivesAtTheDoorAndTakesItsEffect () {
		NewGame ();
		Arrive (0, 1);
		Assert.True (Shows ("Red pillow has arrived.") && Shows ("Mood: +10%"), Host.Screen);
		Assert.True (Cont.use.pillowArm.activeSelf);
		Assert.Equal (2, Data.pillow);
		Press ("Close");
		Arrive (2, 1);
		Assert.Equal (2, Data.shop [2].cUse);
		Press ("Close");
		Arrive (4, 0);
		Assert.True (Cont.use.aquarium.activeSelf && Data.shop [4].items [0].stat);
		Press ("Close");
		Arrive (1, 0);
		Assert.Equal (0, Cont.use.cPoster);
		Press ("Close");
		// A poster's arrival opens a second dialog, so two Closes are needed.
		Press ("Close");
		Arrive (3, 1);
		Assert.Equal (1, Cont.use.cFigure);
	}

	[Fact]
	public void TheOrderInfoShowsTheTimeLeftAndANootropicSkipsADay () {
		NewGame ();
		Data.money = 20000;
		Click ("PC");
		Press ("Shop");
		Press ("Aquarium");
		Press ("Aquarium - 10000 ₽");
		Assert.True (Shows ("Your order arrives in 3 days."), Host.Screen);
		Press ("Close");
		Press ("Close");
		Press ("Close");
		Press ("order");
		// A minute has passed since the order, and the text rounds down to whole minutes.
		Assert.True (Shows ("Your order arrives in 2 days, 23 hours, 59 minutes."), Host.Screen);
		Press ("Eat Nootropic (1/day - you have 1)");
		Assert.Equal (0, Data.nootrop);
		// A nootropic takes one day off the time left.
		Assert.True (Shows ("Your order arrives in 1 day, 23 hours, 59 minutes."), Host.Screen);
		Press ("Close");
		Press ("order");
		Press ("Eat Nootropic");
		Assert.True (Shows ("A nootropic doubles the speed"));
	}
}
