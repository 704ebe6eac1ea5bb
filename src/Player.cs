/*
 * Simulates three needs that drain continuously. Live subtracts each state's rate, taken from
 * rates[cAction2], times the elapsed seconds, clamps the result to 0..GetLimit, and reports death
 * to Cont when one reaches 0. Start loads the saved values, resumes the saved activity and applies
 * the offline time from TimeCont in one step; Update then advances by frame time. Activity 1 also
 * earns money, carried across frames in earned so that fractions accumulate.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class State {
	public int nameNum;
	public double current, coof;
	public Texture tex;

	/// <summary>
	/// Fixed maximum for every state. OnGUI percentages are relative to it.
	/// </summary>
	public double GetLimit () => 259200;
}

[Serializable]
public class Player : MonoBehaviour {
	public int cAction, cAction2;
	public bool dead, guiStat = true;
	public State[] states;
	public SpriteRenderer eatSprite;
	public Sprite spice;
	public GameObject[] arm;
	public Action[] activities;
	public Vector3[] rates;
	public int[] eatPercent;
	public float salary;
	private float earned;

	public virtual void Start () {
		var d = Cont.use.data;
		for (int i = 0; i < states.Length; i++)
			states [i].current = d.states [i];
		if (d.action != 0)
			Activity (d.action);
		// start true skips salary, so time away earns nothing. Needs still drain during it and can
		// kill.
		Live (TimeCont.use.diffInSeconds, true);
	}

	public virtual void Update () {
		if (!dead)
			Live (Time.deltaTime, false);
	}

	public virtual void Live (float t, bool start) {
		// Stops at the first state to reach 0, so Dead is called once, and dead also stops Update.
		for (int i = 0; i < states.Length && !dead; i++) {
			states [i].coof = rates [cAction2] [i];
			// For example, current 100 with coof 1.5 and t 0.02 gives 99.97. A negative coof
			// raises the value, but never above GetLimit.
			states [i].current = Math.Min (Math.Max (states [i].current - states [i].coof * t, 0), states [i].GetLimit ());
			if (states [i].current == 0) {
				dead = true;
				Cont.use.Dead (i, start);
			}
		}
		Cont.use.data.allTime += t;
		if (cAction2 == 1 && !start) {
			// Only whole units move to money. With cUse 1 and speedTime on, 0.05 * 2 * 2 gives 0.2
			// per second, so money rises by 1 every 5 seconds.
			earned += salary * t * (1 + Cont.use.data.shop [2].cUse) * (Cont.use.data.speedTime > 0 ? 2 : 1);
			Cont.use.data.money += (int)earned;
			earned -= (int)earned;
		}
	}

	public virtual void Activity (int v) {
		// Choosing the running activity again stops it.
		if (v == cAction2)
			DisableAction ();
		else {
			// cAction is 3 for activity 3 and 2 for any other. cAction2 keeps the exact number
			// that indexes rates and activities.
			cAction = v == 3 ? 3 : 2;
			cAction2 = v;
			Cont.use.SetAction (activities [v]);
		}
	}

	public virtual IEnumerator Eat () {
		var e = Cont.use.data.cEat;
		eatSprite.gameObject.SetActive (true);
		yield return new WaitForSeconds (2);
		eatSprite.gameObject.SetActive (false);
		StartCoroutine (PlusStates (0, eatPercent [e]));
	}

	public virtual IEnumerator PlusStates (int s, int percent) {
		// Adds percent of the limit, capped at the limit. For example, 200000 plus 40% (103680)
		// stops at 259200.
		states [s].current = Math.Min (states [s].current + states [s].GetLimit () * percent / 100, states [s].GetLimit ());
		yield break;
	}

	/// <summary>
	/// Scales the current value rather than the limit, so percent -10 removes a tenth.
	/// </summary>
	public virtual void PlusStateFromCurrent (int percent, int s) => states [s].current = Math.Min (states [s].current * (100 + percent) / 100, states [s].GetLimit ());

	public virtual void Shop (bool v) => Cont.use.shop = v;

	public virtual void DisableAction () {
		cAction = 0;
		cAction2 = 0;
		Cont.use.SetAction (null);
	}

	// The character's pose: the text host has no animator to play it on.
	public virtual void Anim (int v, int n) {}

	public virtual void GUICurrent () => Cont.use.GUICurrent (transform.position, Vector2.zero);

	public virtual void OnMouseDown () {
		// Passes the opposite of this player's guiStat to Cont's GUIStat coroutine.
		if (Cont.use.guiStat)
			Cont.use.StartCoroutine (Cont.use.GUIStat (!guiStat));
	}

	public virtual void OnGUI () {
		if (!guiStat || !Cont.use.guiStat)
			return;
		GUICurrent ();
		for (int i = 0; i < states.Length; i++)
			GUI.Label (new Rect (Cont.use.cCurrect.x, Cont.use.cCurrect.y + i * Cont.guiX * 0.3f, Cont.guiX * 2, Cont.guiX * 0.3f),
				Localization.GetText (states [i].nameNum) + ": " + (int)(states [i].current * 100 / states [i].GetLimit ()) + "%", Cont.use.TextStyle);
	}
}
