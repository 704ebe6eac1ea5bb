/*
 * Keeps the bed menu's pillow actions hidden while data.pillow is 0. When a pillow is held, a
 * click on the bed hides it, shows both arms and calls PillowReset.
 */
using UnityEngine;
using System;

[Serializable]
public class bed : MonoBehaviour {
	public ClickObject co;

	public virtual void Update () => co.actions [1].hide = co.actions [2].hide = Cont.use.data.pillow == 0;

	public virtual void OnMouseDown () {
		if (!Cont.use.pillowArm.activeSelf)
			return;
		Cont.use.pillowArm.SetActive (false);
		Cont.use.player.arm [0].SetActive (true);
		Cont.use.player.arm [1].SetActive (true);
		Cont.use.PillowReset ();
		Cont.use.StartCoroutine (Cont.use.ButtonClick ());
	}
}
