// Stand-in for the app store: every purchase answers unpaid unless a test says otherwise.

namespace UnityEngine.Purchasing;

public static class Store {
	static string[] ids;
	internal static bool answerPaid;
	public static bool IsInitialized => ids != null;
	public static bool IsOwned(string productId) => false;
	public static void Initialize(string[] productIds, Action<bool> done) { ids = productIds; done(true); }
	public static void Buy(string productId, Action<bool, string> result) {
		if (ids == null || Array.IndexOf(ids, productId) < 0) result(false, "Unknown product");
		else if (answerPaid) result(true, productId);
		else result(false, "Payment failed: no store on this device");
	}
}
