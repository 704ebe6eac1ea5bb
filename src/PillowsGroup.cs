/*
 * Builds one menu action per pillow item of the first `PC` item group. On click it shows only the
 * pillows that are owned and not in use, and the chosen action calls `SetPillow` with its index.
 */
using UnityEngine;

[System.Serializable]
public class PillowsGroup : MonoBehaviour {
	public ClickObject co;
	public PC pc;
	public Transform targetGUI;

	public virtual void Reset () {
		co = (ClickObject)GetComponent(typeof(ClickObject));
		pc = (PC)FindObjectOfType(typeof(PC));
		// One action per item in `pc.item[0]`, each sending `SetPillow` with its own index.
		co.actions = new MainActions[pc.item[0].item.Length];
		for(int i = 0; i < co.actions.Length;i++){
			co.actions[i] = new MainActions();
			co.actions[i].name = pc.item[0].item[i].name;
			co.actions[i].nameNum = pc.item[0].item[i].nameNum;
			co.actions[i].controller = this.gameObject;
			co.actions[i].textColor = Color.white;
			co.actions[i].message = "SetPillow";
			co.actions[i].messageNum = i;
		}
		
	}

	public virtual void Update () {
		if (co.enabled)
			co.customGUIPosition = targetGUI.position;
	}

	public virtual void OnMouseDown () {
		if (!co.enabled)
			ObjectAnswer ();
	}

	public virtual void ObjectAnswer () {
		Debug.Log (this.name);

		int stat = 0;
		
		for(int i = 0; i < co.actions.Length;i++){
			// Hidden if shop item i is not owned or is the current pillow, which is stored
			// 1-based.
			co.actions[i].hide = !Cont.use.data.shop[0].items[i].stat || Cont.use.data.pillow - 1 == i;
			if (!co.actions[i].hide)
				stat++;
		}
		// The menu opens only if at least one pillow can be chosen.
		co.enabled = (stat != 0);
	}

	public virtual void SetPillow (int v) {
		// Stored 1-based, so 0 can mean no pillow.
		Cont.use.data.pillow = (v+1);
		Cont.use.data.pillowBack = false;
		Cont.use.PillowReset ();
	}

}
