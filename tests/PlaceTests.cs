/*
 * Checks the placing of posters, pillows and figures in the room, both in the save arrays and on
 * the scene objects. Owned items are set up directly by setting an item's stat in Data.shop
 * instead of buying them. Data.posters and Data.figures hold one value per wall or shelf slot,
 * with 0 for an empty slot.
 */
using UnityEngine;
using Xunit;
using static Play;

public class PlaceTests {
	static void PlaceTheCityPoster () {
		// Marks item 2 of category 1 as owned, so the shop lists it as "City poster - owned".
		Data.shop [1].items [2].stat = true;
		Click ("PC");
		Press ("Shop");
		Press ("Posters");
		Press ("City poster - owned");
		Click ("Poster2");
		Press ("OK");
	}

	[Fact]
	public void APosterIsPlacedMovedAndRemoved () {
		NewGame ();
		PlaceTheCityPoster ();
		// Slot 1 (the Poster2 spot) now holds 3, the value for item 2 of category 1.
		Assert.Equal (new[] { 0, 3, 0 }, Data.posters);
		Assert.Equal ("city", Cont.use.posters [1].GetComponent<Renderer> ().material.mainTexture.name);
		Click ("Poster2");
		Click ("Poster3");
		Press ("OK");
		Assert.Equal (new[] { 0, 0, 3 }, Data.posters);
		// After the move, the renderer of the old slot is switched off.
		Assert.False (Cont.use.posters [1].GetComponent<Renderer> ().enabled);
		Click ("Poster3");
		Press ("Remove");
		Assert.Equal (new[] { 0, 0, 0 }, Data.posters);
		Assert.Equal (-1, Cont.use.cPoster);
	}

	[Fact]
	public void APillowIsChosenTurnedOnlyAfterADayAndRemoved () {
		NewGame ();
		// Owning pillows 0 and 1 of category 0 lets the red one be chosen, stored as pillow 2.
		Data.shop [0].items [0].stat = Data.shop [0].items [1].stat = true;
		Click ("Pillows");
		Press ("Red pillow");
		Assert.Equal (2, Data.pillow);
		Assert.True (Cont.use.pillows [0].activeSelf);
		Click ("Bed");
		Press ("Turn the pillow over");
		Assert.True (Shows ("The pillow can be turned over in 1 day."), Host.Screen);
		Assert.False (Data.pillowBack);
		Press ("Close");
		// 90000 seconds is more than a day (86400), so the pillow can now be turned over.
		Data.pillowTimer [1] = 90000;
		Click ("Bed");
		Press ("Turn the pillow over");
		Assert.True (Data.pillowBack);
		Assert.Equal ("pillow2back", Cont.use.pillows [0].GetComponent<MeshRenderer> ().material.GetTexture ("_MainTex").name);
		Click ("Bed");
		Press ("Remove the pillow");
		Assert.Equal (0, Data.pillow);
		Assert.False (Cont.use.pillows [0].activeSelf);
	}

	[Fact]
	public void AFigureIsPlacedMovedAndCancelledAfterAPosterIsPlaced () {
		NewGame ();
		PlaceTheCityPoster ();
		Click ("PC");
		Press ("Shop");
		Press ("Figures");
		Press ("Robot figure - owned");
		Press (">");
		Press ("OK");
		Assert.Equal (new[] { 0, 1, 0 }, Data.figures);
		Click ("Figure2");
		Press (">");
		// Pressing > only moves the preview to slot 2. Close below puts the figure back in slot 1
		// without changing Data.figures.
		Assert.Equal (0, Cont.use.figures [2].num);
		Assert.Equal (-1, Cont.use.figures [1].num);
		Press ("Close");
		Assert.Equal (new[] { 0, 1, 0 }, Data.figures);
		Assert.Equal (0, Cont.use.figures [1].num);
		Assert.Equal (-1, Cont.use.figures [2].num);
	}
}
