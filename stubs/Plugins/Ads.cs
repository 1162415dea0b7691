// Stand-in for the interstitial ads library: keeps its config, caches one interstitial and logs when it shows it.
using UnityEngine;

public static class AdsLibManager
{
	public static string config;
	public static int shown;
	static bool cached;

	public static void Init(string json) { config = json; }

	public static void CacheInterstitial(string tag) { cached = config != null; }

	public static bool IsInterstitialCached() { return cached; }

	public static void ShowCachedInterstitial(string tag)
	{
		if (!cached)
			return;
		cached = false;
		shown++;
		Debug.Log("interstitial shown: " + tag);
	}
}
