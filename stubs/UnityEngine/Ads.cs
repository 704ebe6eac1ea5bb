// Stand-in for Unity Ads: ready once initialised; an ad is only printed.
namespace UnityEngine.Advertisements;

public static class Advertisement {
	static bool ready;
	public static void Initialize(string gameId) => ready = true;
	public static bool IsReady() => ready;
	public static void Show() => Host.Print("Ad shown");
}
