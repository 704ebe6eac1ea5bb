/*
 * Connects the Product list to Store. Awake restores each product's save count from the
 * assembly-info PlayerPrefs string, and InitializePurchasing registers the product names. When
 * restoring, GetProduct grants kept products that the store reports as owned while save is still
 * 0. BuyProductID brackets the store call with IgnorePause, then reports success to Cont.Donate or
 * the answer to Cont.Error.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System;
using System.Collections;

[Serializable]
public class Product : Event {
	public int save, donateNum;
	public bool kept;
}

[Serializable]
public class Purchaser : MonoBehaviour {
	[NonSerialized]
	public static Purchaser use;
	public Product[] products;

	public virtual void Awake () {
		use = this;
		var s = PlayerPrefs.GetString ("assembly-info");
		for (int i = 0; i < products.Length && i * 4 < s.Length; i++)
			products [i].save = s [i * 4] - '0';
	}

	public virtual bool IsInitialized () => Store.IsInitialized;

	public virtual void InitializePurchasing (bool restore) => Store.Initialize (Array.ConvertAll (products, p => p.name), ok => {
		if (ok && restore)
			StartCoroutine (GetProduct ());
	});

	public virtual IEnumerator GetProduct () {
		yield return null;
		foreach (var p in products) {
			if (p.kept && p.save == 0 && Store.IsOwned (p.name)) {
				p.save = 1;
				Cont.use.Donate (p.donateNum, false);
			}
		}
	}

	public virtual void BuyProductID (int v) {
		Cont.use.IgnorePause (true);
		Store.Buy (products [v].name, (paid, answer) => {
			Cont.use.IgnorePause (false);
			if (!paid)
				Cont.use.Error (answer);
			else {
				// Only kept products count purchases in save.
				if (products [v].kept)
					products [v].save++;
				Cont.use.Donate (products [v].donateNum, true);
			}
		});
	}
}
