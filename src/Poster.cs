/*
 * A wall slot showing a poster texture from category 1 of the PC shop. While placing is on, a
 * click puts Cont's cPoster here and reports the slot's index to PosterClick. Otherwise a click on
 * a filled slot passes its image to Cont.Posters. OtherClick undoes a tentative placement by
 * restoring the saved image, which data.posters stores as index plus one.
 */
using UnityEngine;
using System;

[Serializable]
public class Poster : MonoBehaviour {
	public int imageNum = -1;
	private bool placing;

	public virtual void SetTexture (Texture t) {
		var r = GetComponent<Renderer> ();
		r.material.mainTexture = t;
		r.enabled = t != null;
	}

	public virtual void Enabled (bool v) => placing = v;

	public virtual void OnMouseDown () {
		var c = Cont.use;
		if (placing) {
			imageNum = c.cPoster;
			SetTexture (c.pc.item [1].item [imageNum].tex);
			c.PosterClick (Array.IndexOf (c.posters, this));
		} else if (imageNum != -1 && c.guiStat)
			c.Posters (imageNum, true);
	}

	public virtual void OtherClick () {
		var c = Cont.use;
		if (imageNum != c.cPoster)
			return;
		imageNum = c.data.posters [Array.IndexOf (c.posters, this)] - 1;
		// If the saved image is the one being placed, the slot is left empty.
		if (imageNum == c.cPoster)
			imageNum = -1;
		SetTexture (imageNum == -1 ? null : c.pc.item [1].item [imageNum].tex);
	}
}
