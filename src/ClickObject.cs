/*
 * Pops up a two-level button menu beside a clicked object, and the component's enabled flag is the
 * menu's visibility. OnMouseDown turns the menu on, and OnGUI draws the list chosen by sub. Choose
 * either descends into a nested list, or closes the menu and dispatches the action's message and
 * event.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class ClickObject : MonoBehaviour {
	public MainActions[] actions;
	public Vector3 customGUIPosition;
	/// <summary>
	/// -1 shows the top list. Any other value is the index in actions whose nested list is shown.
	/// </summary>
	private int sub = -1;

	public virtual void OnMouseDown () {
		// Opens only if the menu is closed, Cont's guiStat is on, Cont.use.GetButtonClick() is
		// false and at least one top action is not hidden.
		if (!enabled && Cont.use.guiStat && !Cont.use.GetButtonClick () && Array.Exists (actions, a => !a.hide)) {
			sub = -1;
			enabled = true;
		}
	}

	public virtual IEnumerator GUIStat (bool show, bool now) {
		if (!now)
			yield return new WaitForSeconds (0.2f);
		sub = -1;
		enabled = show;
	}

	public virtual void OnGUI () {
		if (!Cont.use.guiStat)
			return;
		Action[] v = sub == -1 ? actions : actions [sub].actions;
		Cont.use.GUICurrent (customGUIPosition != Vector3.zero ? customGUIPosition : transform.position, Vector2.zero);
		var r = new Rect (Cont.use.cCurrect.x, Cont.use.cCurrect.y, Cont.guiX * 2.5f, Cont.guiX * 0.5f);
		for (int i = 0; i < v.Length; i++) {
			if (v [i].hide)
				continue;
			// Names are re-read from Localization every frame. A nameNum of 0 keeps whatever name
			// is already set.
			if (v [i].nameNum != 0)
				v [i].name = Localization.GetText (v [i].nameNum);
			if (GUI.Button (r, v [i].name))
				Choose (i, v [i]);
			r.y += Cont.guiX * 0.55f;
		}
		// The last button steps back from a submenu to the top list, or hides the menu when it is
		// already at the top.
		if (GUI.Button (r, Localization.GetText (81))) {
			if (sub == -1)
				enabled = false;
			sub = -1;
		}
	}

	public virtual void Choose (int i, Action v) {
		Cont.use.StartCoroutine (Cont.use.ButtonClick ());
		// Only a top-level choice with a nonempty nested list descends. For example, choosing
		// index 2 whose actions holds four entries sets sub to 2, and the next OnGUI draws those
		// four.
		if (sub == -1 && actions [i].actions.Length > 0) {
			sub = i;
			return;
		}
		enabled = false;
		if (v.message != string.Empty)
			(v.controller != null ? v.controller : gameObject).SendMessage (v.message, v.messageNum);
		if (v.eventsNum != 0)
			Cont.use.EventStart (v.eventsNum);
	}
}
