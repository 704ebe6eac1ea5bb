/*
 * Shows one of Cont.use.figureSprites on this sprite renderer, or hides it for -1. It keeps the
 * previous figure in old so that a cancelled placement can restore it.
 */
using UnityEngine;
using System;

[Serializable]
public class Figure : MonoBehaviour {
	public int num = -1;
	private int old = -1;

	public virtual void SetFigure (int v) {
		num = v;
		var s = GetComponent<SpriteRenderer> ();
		s.sprite = v == -1 ? null : Cont.use.figureSprites [v];
		s.enabled = v != -1;
	}

	public virtual void CancelFigure (int v) {
		if (num == v)
			SetFigure (old == v ? -1 : old);
	}

	public virtual void ResetOld () => old = num;

	public virtual void OnMouseDown () {
		if (num != -1 && Cont.use.cFigure == -1 && Cont.use.guiStat)
			Cont.use.FiguresMode (num);
	}
}
