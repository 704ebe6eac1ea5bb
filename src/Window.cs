/*
 * Clicking the window while the GUI is on flips data.windowOpen. Click ignores its position
 * argument.
 */
using UnityEngine;
using System;

[Serializable]
public class Window : MonoBehaviour {
	public virtual void Click (Vector3 v) => Cont.use.data.windowOpen = !Cont.use.data.windowOpen;

	public virtual void OnMouseDown () {
		if (Cont.use.guiStat)
			Click (transform.position);
	}
}
