/*
 * A click on a closed door while the GUI is on marks it open and waits for Cont.use.DoorOpen. It
 * then closes again unless data.cEvent is nonzero.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class Door : MonoBehaviour {
	public bool open;

	public virtual void OnMouseDown () {
		if (!open && Cont.use.guiStat)
			StartCoroutine (Open ());
	}

	public virtual IEnumerator Open () {
		open = true;
		yield return Cont.use.DoorOpen ();
		if (Cont.use.data.cEvent == 0)
			Close ();
	}

	public virtual void Close () => open = false;
}
