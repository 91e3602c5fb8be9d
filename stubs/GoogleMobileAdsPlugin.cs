// Stand-in for the Google Mobile Ads plug-in (ad service), not a rebuild of it: it serves no ad and logs
// each request and each change of the banner's visibility.
using UnityEngine;

public static class GoogleMobileAdsPlugin {
	static bool shown;

	public static void RequestBannerAd(bool isTesting) {
		Engine.Log("banner: requested");
	}

	public static void ShowBannerView() {
		if (!shown) Engine.Log("banner: shown");
		shown = true;
	}

	public static void HideBannerView() {
		if (shown) Engine.Log("banner: hidden");
		shown = false;
	}
}
