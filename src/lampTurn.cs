/*
 * Lamp stores the state in save data and switches the light to match. A click while the GUI is on
 * toggles it from the saved state.
 */
using UnityEngine;
using System;

[Serializable]
public class lampTurn : MonoBehaviour {
	public Light l;

	public virtual void Lamp (bool v) {
		Cont.use.data.lamp = v;
		l.enabled = v;
	}

	public virtual void Click (Vector3 v) => Lamp (!Cont.use.data.lamp);

	public virtual void OnMouseDown () {
		if (Cont.use.guiStat)
			Click (transform.position);
	}
}
