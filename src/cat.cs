/*
 * Forwards clicks to Cont.use.Cat while the GUI is on.
 */
using UnityEngine;
using System;

[Serializable]
public class cat : MonoBehaviour {
	public virtual void OnMouseDown () {
		if (Cont.use.guiStat)
			Cont.use.Cat ();
	}
}
