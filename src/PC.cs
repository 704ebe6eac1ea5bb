/*
 * Runs the computer's shop. While Cont.use.shop is on, OnGUI lists the ShopList categories, then
 * the goods of the chosen one, and Select acts on a picked item. Per-item state lives in
 * Cont.use.data.shop at the same [category][item] indices as item, so both arrays must stay
 * aligned. A purchase marks the item ordered, sets its timer to the category's leadTime and starts
 * Cont.use.Purchase with the price.
 */
using UnityEngine;
using System;
using static Localization;

[Serializable]
public class ShopItem : Event {
	public Texture tex;
	public int price;
}

[Serializable]
public class ShopList : Event {
	public ShopItem[] item;
	public float leadTime;
}

[Serializable]
public class PC : MonoBehaviour {
	public ClickObject co;
	public ShopList[] item;
	/// <summary>
	/// -1 shows the category list. Any other value is the index into item being browsed.
	/// </summary>
	private int category = -1;

	/// <summary>
	/// Keeps the UseSpice entry, index 4 of the click menu, hidden unless data.spice is set.
	/// </summary>
	public virtual void Update () => co.actions [4].hide = !Cont.use.data.spice;

	public virtual void OpenShop () {
		category = -1;
		Cont.use.player.Shop (true);
	}

	public virtual void Buy (int c, int i) {
		// Money short of the price starts event 10 instead. An equal amount is enough, so 300
		// against a price of 300 places the order.
		if (Cont.use.data.money < item [c].item [i].price)
			Cont.use.EventStart (10);
		else {
			Cont.use.data.shop [c].items [i].order = true;
			Cont.use.data.shop [c].items [i].timer = item [c].leadTime;
			Cont.use.StartCoroutine (Cont.use.Purchase (item [c].item [i].price));
			OrderInfo (item [c].leadTime);
		}
	}

	public virtual void OrderInfo (float seconds) {
		// A nonempty helpText[0] also stops PC.OnGUI drawing until it is emptied.
		Cont.use.helpText [0] = GetText (84);
		Cont.use.helpText [1] = OrderText (96, seconds);
	}

	/// <summary>
	/// The formatted timer plus a newline fills the {0} of text textNum.
	/// </summary>
	public virtual string OrderText (int textNum, float seconds) => string.Format (GetText (textNum), Cont.use.TextTimer (seconds) + "\n");

	public virtual void ShopBack () {
		// From the category list this closes the shop, and from inside a category it returns to
		// the list.
		if (category == -1)
			Cont.use.player.Shop (false);
		category = -1;
	}

	public virtual void Select (int c, int i) {
		var s = Cont.use.data.shop [c].items [i];
		// The checks run in order. A pending order only shows its timer, and an unbought item is
		// bought. A bought item in category 2 becomes the one in use (cUse = i + 1), in category 0
		// it does nothing, and in category 1 it starts poster placement. In category 3 it starts
		// figure placement, and in category 4 it starts the aquarium.
		if (s.order)
			OrderInfo ((float)s.timer);
		else if (!s.stat)
			Buy (c, i);
		else if (c == 2)
			Cont.use.data.shop [c].cUse = i + 1;
		else if (c != 0) {
			Cont.use.player.Shop (false);
			if (c == 1)
				Cont.use.Posters (i, true);
			else if (c == 3)
				Cont.use.FiguresMode (i);
			else
				Cont.use.BuyAquarium ();
		}
	}

	public virtual void OnGUI () {
		if (!Cont.use.shop || Cont.use.menu || Cont.use.helpText [0] != string.Empty)
			return;
		var g = Cont.guiX;
		var r = new Rect (Screen.width / 2 - g * 1.75f, g * 1.5f, g * 3.5f, g * 0.5f);
		GUI.Label (r, category == -1 ? GetText (co.actions [3].nameNum) : GetText (item [category].nameNum), Cont.use.TextStyle);
		// The bound switches with category: the number of categories, or the number of goods in
		// the one being browsed.
		for (int i = 0; i < (category == -1 ? item.Length : item [category].item.Length); i++) {
			r.y += g * 0.6f;
			if (category == -1) {
				if (GUI.Button (r, GetText (item [i].nameNum)))
					category = i;
				continue;
			}
			var s = Cont.use.data.shop [category].items [i];
			var t = GetText (item [category].item [i].nameNum) + " - ";
			// Each label shows the timer for a pending order, text 110 for the category 2 item in
			// use, text 109 for other bought items, or else the price.
			if (s.order)
				t += Cont.use.TextTimer ((float)s.timer);
			else if (s.stat)
				t += GetText (category == 2 && Cont.use.data.shop [2].cUse == i + 1 ? 110 : 109);
			else
				t += item [category].item [i].price + " ₽";
			if (GUI.Button (r, t))
				Select (category, i);
		}
		// The back button sits below the last row.
		if (GUI.Button (new Rect (r.x, r.y + g * 0.8f, r.width, r.height), GetText (81)))
			ShopBack ();
	}
}
