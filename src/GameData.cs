/*
 * Serializable save data. GameData holds progress plus one Shop per PC category, and each Item
 * tracks a pending order, a bought flag (stat) and the remaining order timer.
 */
using System;

[Serializable]
public class Item {
	public bool order, stat;
	public double timer;
}

[Serializable]
public class Shop {
	public Item[] items;
	/// <summary>
	/// PC.Select sets it to the chosen item index plus one in category 2, where 0 means none.
	/// Player.Live multiplies salary by 1 + cUse.
	/// </summary>
	public int cUse;
}

[Serializable]
public class GameData {
	public string name, catName;
	public int money, nootrop, revives, d, pillow, cEat, giftNum, cEvent, doorEvent, lastEventDay, action;
	public float speedTime;
	public double allTime;
	public bool cat, infRevive, autoMode, lamp, windowOpen, spice, coffeeMachine, pillowBack;
	public float[] states, pillowTimer;
	public int[] events, posters, figures;
	public bool[] lampStat;
	public Item eat;
	public Loan loan;
	public Shop[] shop;
}
