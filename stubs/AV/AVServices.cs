// Stand-in for the maker's ads, house ads, rate-me, sign-in and billing services; each call is logged and billing answers unpaid.
using System;
using System.Collections.Generic;
using UnityEngine;
using AVSimpleUI;

namespace AVInterface { }

public enum AVAdPositionConfiguration { eAdConfigBottomCenter, eAdConfigTopRight, eAdConfigBottomLeft }

public class AVAdMobManager
{
	static AVAdMobManager instance;
	public static AVAdMobManager Instance { get { return instance ?? (instance = new AVAdMobManager()); } }

	bool bannerShowing, interstitialReady;
	AVAdPositionConfiguration bannerPosition;

	public void CreateAdMobInterstitials() { interstitialReady = true; Debug.Log("[ads] interstitials created"); }
	public bool IsAdMobInterstitialReady() { return interstitialReady; }
	public void ShowAbMobIntersitial() { Debug.Log("[ads] interstitial shown"); }
	public bool IsAdvertShowing() { return bannerShowing; }

	public void ShowBannerWithConfiguration(AVAdPositionConfiguration config)
	{
		bannerPosition = config;
		ShowBanner();
	}

	public void ShowBanner() { bannerShowing = true; Debug.Log("[ads] banner shown at " + bannerPosition); }
	public void HideBanner() { bannerShowing = false; Debug.Log("[ads] banner hidden"); }

	internal static void Reset() { instance = null; }
}

public static class AVRateMe
{
	public static void ShowRateMePopup(Action closed)
	{
		AVMsgBox.Show("Rate Me", "Enjoying the game? Please rate it.", AVMsgBoxType.YES_NO, (response) => { if (closed != null) closed(); });
	}
}

public class AVGooglePlayInterface
{
	static AVGooglePlayInterface instance;
	public static AVGooglePlayInterface Instance { get { return instance ?? (instance = new AVGooglePlayInterface()); } }
	static bool signedIn;

	public void SignIn(Action<bool> result)
	{
		signedIn = true;
		Debug.Log("[google play] signed in");
		if (result != null) result(true);
	}

	public static bool IsSignedIn() { return signedIn; }
	public static void ShowAchievements() { Debug.Log("[google play] achievements shown"); }
	public static void ShowLeaderboards() { Debug.Log("[google play] leaderboards shown"); }
	public static void UnlockAchievement(string id) { Debug.Log("[google play] achievement unlocked " + id); }

	internal static void Reset() { instance = null; signedIn = false; }
}

public class AVInAppID
{
	public string referenceName;
	public string AndroidID;
}

public class AVInAppUnity : MonoBehaviour
{
	public static AVInAppUnity Instance;
	public static event Action<AVInAppID> purchaseCompleted;
	static bool paysForTest;

	public AVInAppID[] inAppItems = new AVInAppID[0];

	void Awake() { Instance = this; }

	public AVInAppID GetInAppWithReferenceName(string referenceName)
	{
		foreach (AVInAppID item in inAppItems)
			if (item.referenceName == referenceName) return item;
		return null;
	}

	// The store answers unpaid; only a test's own call may make it pay.
	public void RequestPurchase(AVInAppID item)
	{
		Debug.Log("[billing] purchase requested " + item.AndroidID);
		if (paysForTest)
		{
			if (purchaseCompleted != null) purchaseCompleted(item);
			AVMsgBox.Show("Purchase", "The purchase of " + item.referenceName + " was completed.", AVMsgBoxType.OK, null);
		}
		else
		{
			AVMsgBox.Show("Purchase", "The purchase of " + item.referenceName + " was not completed.", AVMsgBoxType.OK, null);
		}
	}

	public static void SetPaysForTest(bool pays) { paysForTest = pays; }

	internal static void Reset() { Instance = null; purchaseCompleted = null; paysForTest = false; }
}

public class AVHouseAd
{
	public Texture2D image;
	public string adURL;
}

public class AVHouseAdManager
{
	static AVHouseAdManager manager;
	public static AVHouseAdManager Manager { get { return manager ?? (manager = new AVHouseAdManager()); } }

	public event Action<string> advertImageDownloaded;
	Dictionary<string, AVHouseAd> adverts = new Dictionary<string, AVHouseAd>();

	public AVHouseAd GetAdvertAtSlot(string slot)
	{
		AVHouseAd ad;
		return adverts.TryGetValue(slot, out ad) ? ad : null;
	}

	// Host entry: an advert as the house-ad server sends it, image downloaded.
	public void AddAdvert(string slot, AVHouseAd ad)
	{
		adverts[slot] = ad;
		if (advertImageDownloaded != null) advertImageDownloaded(slot);
	}

	internal static void Reset() { manager = null; }
}

public static class AVHouseAdInterface
{
	public static void OpenHouseAdUrl(string url, string slot) { Debug.Log("[house ad] open " + url + " from " + slot); }
}

namespace AVAndroidInterface
{
	public static class CustomAppStore
	{
		public static void ShowMoreGamesAppStore(string bundle, bool test) { Debug.Log("[app store] more games for " + bundle); }
		public static void ShowQuitAppStore(string bundle, bool test) { Debug.Log("[app store] quit page for " + bundle); }
		public static void HideAppStore() { Debug.Log("[app store] hidden"); }
	}

	public static class GameCircle
	{
		public static bool IsAvailable() { return true; }
		public static void ShowAchievements() { Debug.Log("[game circle] achievements shown"); }
		public static void ShowLeaderboards() { Debug.Log("[game circle] leaderboards shown"); }
		public static void ShowLeaderboard(string id) { Debug.Log("[game circle] leaderboard shown " + id); }
		public static void UnlockAchievement(string id) { Debug.Log("[game circle] achievement unlocked " + id); }
		public static void UpdateLeaderboard(string id, float score) { Debug.Log("[game circle] leaderboard " + id + " score " + score.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
	}
}
