/*
 * Stores the clock each frame as year, day of year, hour and minute. On Awake it compares that
 * with the date saved in PlayerPrefs to get diffInSeconds, which Player.Start applies. SaveDate
 * writes the current fields back in the same order.
 */
using UnityEngine;
using System;

[Serializable]
public class TimeCont : MonoBehaviour {
	[NonSerialized]
	public static TimeCont use;
	public int[] time, oldTime;
	public int diffInSeconds;

	public virtual void Awake () {
		use = this;
		Update ();
		oldTime = time;
		var s = PlayerPrefs.GetString ("date").Split (';');
		// Any field count but four leaves oldTime at the current time and diffInSeconds at 0. This
		// happens, for example, when no date was saved yet.
		if (s.Length == 4) {
			oldTime = Array.ConvertAll (s, int.Parse);
			diffInSeconds = (int)(DateTime.Now - ToDate (oldTime)).TotalSeconds;
		}
	}

	public virtual void Update () {
		var n = DateTime.Now;
		time = new int[] { n.Year, n.DayOfYear, n.Hour, n.Minute };
	}

	/// <summary>
	/// t[1] is a 1-based day of the year, hence the -1.
	/// </summary>
	public static DateTime ToDate (int[] t) => new DateTime (t [0], 1, 1).AddDays (t [1] - 1).AddHours (t [2]).AddMinutes (t [3]);

	public virtual void SaveDate () => PlayerPrefs.SetString ("date", string.Join (";", time));
}
