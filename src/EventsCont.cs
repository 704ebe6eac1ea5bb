/*
 * Holds the data for the story events and a controller that picks and runs at most one of them per
 * in-game day, with all state kept in the shared save data `Cont.use.data`. On start the
 * controller first resumes a saved door event or current event. If there is neither, it waits a
 * few seconds and collects eligible events by prior-event states, an extra flag, money, total
 * time, a completion count and a day window. It then picks one at random, either starting it or
 * queuing it as a door knock. Answer handlers reached via `SendMessage` update the save data and
 * finish through `FullEnd`.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class Event {
	public string name;
	public int nameNum = 0;

}

[Serializable]
public class MainEvent : Event {
	public int num = 0;
	public string text;
	public int textNum = 0;
	public bool textNewLine = false;
	public Texture tex;
	public int windowSize = 0;
	public bool backButton = false;
	public bool bigButton = false;
	public bool autoAnswer = false;
	public bool blockButton = false;
	public ChildEvent[] answer;

	/// <summary>
	/// Localizes the name and text only when their ids are nonzero, then writes them to
	/// `helpText[0]` and `helpText[1]`; with `textNewLine` the text is a format string whose `{0}`
	/// becomes a newline. With `autoAnswer` the first answer runs at once instead of being offered
	/// as a choice.
	/// </summary>
	public virtual void Start () {
		if (nameNum != 0)
			name = Localization.GetText (nameNum);
		Cont.use.helpText [0] = name;
		if (textNum != 0)
			text = Localization.GetText(this.textNum);
		if (textNewLine) 
			Cont.use.helpText[1] = string.Format(text,"\n");
		else
			Cont.use.helpText[1] = text;
		if (windowSize > 0)
			Cont.use.SetEventOption (windowSize, backButton);
		Cont.use.blockButton = blockButton;
		Cont.use.SetTex (tex);
		if (answer.Length > 0) {
			if (!autoAnswer) {
				Cont.use.SetOption (answer);
				Cont.use.bigOptionButton = bigButton;
			} else
				EventsCont.use.ChildEventStart (answer [0]);
		}
	}
}

[Serializable]
public class MainEventWithConditions : MainEvent {
	/// <summary>
	/// Each vector is checked against `data.events[x]`: with z 0 the event is rejected when that
	/// state equals y, with z 1 when it differs; for example (2,1,1) requires `events[2] == 1`.
	/// </summary>
	public Vector3[] previousEventCheck;
	/// <summary>
	/// Zero means no extra condition; otherwise it is a 1-based index into `eventCondition`: 1
	/// window closed, 2 no food ordered or stocked, 3 spice not yet owned.
	/// </summary>
	public int additionCondition = 0;
	public int minMoney = 0;
	public float minAllTime = 0;
	/// <summary>
	/// Both bounds are compared with `TimeCont.use.time[2]`, and a zero bound is ignored.
	/// </summary>
	public Vector2 timeLimit = new Vector2 (0,0);
	public bool door = false;
	public bool loan = false;

}

[Serializable]
public class ChildEvent : Event {
	public Font font;
	public bool hide = false;
	public string message;
	public int messageNum = 0;
	public int money = 0;
	public int minusMoodPercent = 0;
	public string answer;
	public int answerNum = 0;

}

[Serializable]
public class Loan {
	public int num = 0;
	public float timer = 0; 
}

[Serializable]
public class LoanOption : Loan {
	public int money = 0;
	public int win = 0;
	public float coof = 0;
}

[Serializable]
public class EventsCont : MonoBehaviour {
	[NonSerialized]
	public static EventsCont use;
	public MainEventWithConditions[] events;
	public LoanOption[] loans;
	/// <summary>
	/// Candidate list, capped at 15; when resuming it is replaced by a one-element array.
	/// </summary>
	private MainEventWithConditions[] cEvents = new MainEventWithConditions[15];
	private int cEvent = 0;
	private bool[] eventCondition;

	public virtual IEnumerator Start () {
		use = this;

		yield return new WaitForEndOfFrame ();
		// `doorEvent` and `cEvent` are 1-based event numbers with 0 meaning none; a saved door
		// event is only restored here, not started.
		if (Cont.use.data.doorEvent != 0) {
			cEvents = new MainEventWithConditions[1];
			cEvents [0] = events [Cont.use.data.doorEvent - 1];
		} else if (Cont.use.data.cEvent != 0) {
			if (Cont.use.data.cEvent - 1 < events.Length && Cont.use.data.cEvent >= 1) {
				cEvents = new MainEventWithConditions[1];
				cEvents [0] = events [Cont.use.data.cEvent - 1];
				cEvents [0].Start ();
			}
		} else if (Cont.use.data.lastEventDay != TimeCont.use.time [1] && !Cont.use.player.dead) {

			yield return new WaitForSeconds (UnityEngine.Random.Range (3, 10));

			int limit = 0;
			eventCondition = new bool[3];
			eventCondition [0] = !Cont.use.data.windowOpen;
			eventCondition [1] = (!Cont.use.data.eat.order && !Cont.use.data.eat.stat);
			eventCondition [2] = !Cont.use.data.spice;

			// Stops after 15 candidates, so later entries are skipped. Loan events need no active
			// loan, and an event drops out once its count in `data.events` reaches 5.
			for (int i = 0; i < events.Length && limit < cEvents.Length; i++) {
				if (CheckEventCondition (events [i].previousEventCheck, events [i].additionCondition))
					if ((events [i].loan && Cont.use.data.loan.num == 0) || !events [i].loan)
						if (Cont.use.data.money >= events [i].minMoney && Cont.use.data.allTime >= events [i].minAllTime && Cont.use.data.events[i] < 5)
							if (events [i].timeLimit.x == 0 || events [i].timeLimit.x <= TimeCont.use.time [2])
								if (events [i].timeLimit.y == 0 || events [i].timeLimit.y >= TimeCont.use.time [2]) {
									cEvents [limit] = events [i];
									// Stores the 1-based number on the shared event object so the
									// save fields can find it again.
									cEvents [limit].num = i + 1;
									limit++;
								}
			}
			Debug.Log (limit);
			if (limit > 0) {
				// The integer overload excludes the maximum, giving an index from 0 to `limit -
				// 1`.
				cEvent = UnityEngine.Random.Range (0, limit);
				if (Cont.use.shop)
					Cont.use.player.Shop (false);
				if (cEvents [cEvent].door) {
					Cont.use.data.doorEvent = cEvents [cEvent].num;
					Cont.use.DoorKnockText ();
				} else {
					cEvents [cEvent].Start ();
					Cont.use.data.cEvent = cEvents [cEvent].num;
				}
			}
		}
	}


	/// <summary>
	/// Reads `eventCondition`, which is only filled in `Start`, so it must not run before that
	/// point.
	/// </summary>
	public virtual bool CheckEventCondition(Vector3[] v, int condition) {
		if (condition != 0 && !eventCondition[(condition-1)])
			return false;
		for (int i = 0; i < v.Length; i++) {
			if ((Cont.use.data.events [(int)v [i].x] == v [i].y && v [i].z == 0) || 
			    (Cont.use.data.events [(int)v [i].x] != v [i].y && v [i].z == 1))
				return false;
		}


		return true;
	}

	/// <summary>
	/// `message` names a handler on this object, for example `EndEvent` or `LoanYes`, and is
	/// invoked with `messageNum`. A positive `minusMoodPercent` removes that percent from state 2;
	/// a negative one adds its absolute value, so -10 becomes `PlusStates(2, 10)`.
	/// </summary>
	public virtual void ChildEventStart(ChildEvent v) {
		if (v.message != string.Empty)
			SendMessage (v.message,v.messageNum);
		if (v.money != 0)
			StartCoroutine(Cont.use.Purchase(v.money));
		if (v.minusMoodPercent != 0) {
			if (v.minusMoodPercent > 0)
				Cont.use.player.PlusStateFromCurrent (-v.minusMoodPercent, 2);
			else
				StartCoroutine(Cont.use.player.PlusStates(2, -v.minusMoodPercent));
		}
		if (v.answer != string.Empty) {
			Cont.use.helpText[1] = Localization.GetText(v.answerNum);
			Cont.use.SetOption (null);
		}
	}

	public virtual void LoanYes(int v) {
		NeighborLoan (true, v);
	}

	public virtual void LoanNo(int v) {
		NeighborLoan (false, v);
	}

	/// <summary>
	/// Increments the completion count for the 0-based index `v`. The log shows the currently
	/// picked event, not necessarily `events[v]`.
	/// </summary>
	public virtual void EndEvent(int v) {
		Cont.use.data.events[v]++;
		Debug.Log ("End event: " + cEvents [cEvent].name);
		FullEnd (events[v].door);
	}

	public virtual void FullEnd(bool v) {
		Cont.use.blockButton = false;
		Cont.use.data.cEvent = 0;
		// Recording the day blocks another event until the day changes.
		Cont.use.data.lastEventDay = TimeCont.use.time [1];
		StartCoroutine(CloseDoor(v));
	}

	/// <summary>
	/// On acceptance, loan `num` sets its event state to 1, stores the 1-based loan number and
	/// copies its timer, and loan 0 also resets `events[2]`. Refusal sets state 2. Both paths close
	/// the door.
	/// </summary>
	public virtual void NeighborLoan(bool stat, int num) {
		Cont.use.data.doorEvent = 0;
		if (stat) {
			if (num == 0)
				Cont.use.data.events [2] = 0;
			Cont.use.data.events [num] = 1;
			Cont.use.data.loan.num = num + 1;
			Cont.use.data.loan.timer = loans [num].timer;
		} else
			Cont.use.data.events [num] = 2;
		FullEnd (true);
	}

	/// <summary>
	/// Clicks the window object, waits until the window is open, then shows text 149 and ends event
	/// 3.
	/// </summary>
	public virtual IEnumerator OpenWindow() {
		Cont.use.ResetText ();
		yield return new WaitForEndOfFrame ();
		Debug.Log ("test",GameObject.Find ("/Room/Window"));
		GameObject.Find ("/Room/Window").SendMessage ("Click",Vector3.zero);
		while (!Cont.use.data.windowOpen)
			yield return new WaitForEndOfFrame ();
		Cont.use.helpText[0] = cEvents [cEvent].name;
		Cont.use.helpText[1] = Localization.GetText(149);
		EndEvent (3);
	}

	public virtual IEnumerator CloseDoor(bool v) {
		Cont.use.blockButton = false;
		if (v) {
			// Waits until the help title is cleared before closing the door.
			while (Cont.use.helpText[0] != string.Empty)
				yield return new WaitForEndOfFrame ();
			Cont.use.door.Close ();
		}
	}

	public virtual void Spice() {
		// Setting the count to 5 makes the completion limit exclude this event from now on.
		Cont.use.data.events [6] = 5;
		Cont.use.data.spice = true;
		FullEnd(events[6].door);
	}

	public virtual void CoffeeShop() {
		Cont.use.data.events [13] = 2;
		Cont.use.data.coffeeMachine = true;
		Cont.use.specialObjects [2].SetActive(true);
		FullEnd(events[13].door);
	}

	public virtual void Candy() {
		StartCoroutine(Cont.use.player.PlusStates (1, 0));
		EndEvent (15);
	}

	public virtual void RollGift() {
		Cont.use.data.eat.stat = true;
		Cont.use.data.cEat = 2;
		Cont.use.eatBag.SetActive (true);
		EndEvent (8);
	}

}
