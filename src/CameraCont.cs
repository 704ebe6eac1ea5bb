/*
 * Each frame, places the camera at custom when it is nonzero and otherwise at its Awake position.
 * Awake also publishes the instance as CameraCont.use.
 */
using UnityEngine;
using System;

[Serializable]
public class CameraCont : MonoBehaviour {
	[NonSerialized]
	public static CameraCont use;
	public bool scrollStat;
	public Vector3 custom;
	private Vector3 home;

	public virtual void Awake () {
		use = this;
		home = transform.position;
	}

	public virtual void Update () => transform.position = custom != Vector3.zero ? custom : home;
}
