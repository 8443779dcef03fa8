/*
 * Tests the stored settings, the language pack and the Manager4Game platform bridge: sign-in,
 * logout, store bundles, purchases, interstitials, banners and logging. Each test calls the
 * manager singleton's reply methods directly, as the bridge would. It then checks the bridge calls
 * recorded in AN_4Game.calls, the manager's flags and the strings its callbacks leave in m_calls.
 * Application.platform is switched to Android where the bridge should be used; TestHost's
 * constructor first sets it to WindowsEditor.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class PlatformTests : TestHost
{
	/// <summary>
	/// Each callback appends one string, so comparing the whole list checks both the order and that
	/// no callback fired twice.
	/// </summary>
	List<string> m_calls = new List<string>();

	static Manager4Game Manager { get { return SA_Singleton<Manager4Game>.Instance; } }

	/// <summary>
	/// Sets PlayerPrefsManager's private static isGetData back to false by reflection, so later
	/// reads behave as if GetPlayerPrefsData had not loaded anything yet.
	/// </summary>
	static void ForgetCache()
	{
		typeof(PlayerPrefsManager).GetField("isGetData", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
	}

	void Bought(bool paid, Manager4Game.TransactionInfo transaction)
	{
		// Empty transaction fields format as nothing, so a failed purchase leaves "False False"
		// followed by two spaces.
		m_calls.Add(string.Format("{0} {1} {2} {3}", paid, transaction.success, transaction.transactionId, transaction.nickName));
	}

	[Fact]
	public void SettingsReadBackTheSameBeforeAndAfterTheCacheLoads()
	{
		PlayerPrefsManager.SetMusicOn(false);
		PlayerPrefsManager.SetSFXOn(false);
		PlayerPrefsManager.LoginSuccess(false);
		PlayerPrefsManager.SetFaceBookLogin(true);
		PlayerPrefsManager.SetCookieInfo("session=1");
		PlayerPrefsManager.SetEquipItemId(2, 9);
		PlayerPrefsManager.SetShowTimeForCRM(new DateTime(2026, 5, 1, 10, 0, 0));
		PlayerPrefsManager.SetShowTimeForAD(new DateTime(2026, 6, 1, 10, 0, 0));
		PlayerPrefsManager.IsUnzipUnitAsset = true;
		// Pass 0 reads with the cache flag cleared and pass 1 after GetPlayerPrefsData has loaded;
		// both passes must read the same values.
		for (int pass = 0; pass < 2; pass++)
		{
			ForgetCache();
			if (pass == 1)
				PlayerPrefsManager.GetPlayerPrefsData();
			Assert.False(PlayerPrefsManager.IsOnMusic());
			Assert.False(PlayerPrefsManager.IsOnSFX());
			// After LoginSuccess(false) the account counts as already logged in, while the
			// highbrow login stays false.
			Assert.True(PlayerPrefsManager.IsAlreadyLogin());
			Assert.False(PlayerPrefsManager.IsHighbrowLogin());
			Assert.True(PlayerPrefsManager.IsFaceBookLogin());
			Assert.Equal("session=1", PlayerPrefsManager.GetCookieInfo());
			// Slot 0 was never set and reads -1; slot 2 reads the 9 stored above.
			Assert.Equal(new[] { -1, 9 }, new[] { PlayerPrefsManager.GetEquipItemId(0), PlayerPrefsManager.GetEquipItemId(2) });
			Assert.Equal(new DateTime(2026, 5, 1, 10, 0, 0), PlayerPrefsManager.GetShowTimeForCRM());
			Assert.Equal(new DateTime(2026, 6, 1, 10, 0, 0), PlayerPrefsManager.GetShowTimeForAD());
		}
		// Clearing the Facebook flag leaves the already-logged-in flag set.
		PlayerPrefsManager.SetFaceBookLogin(false);
		Assert.Equal(new[] { true, false }, new[] { PlayerPrefsManager.IsAlreadyLogin(), PlayerPrefsManager.IsFaceBookLogin() });

		// RemovePlayerPrefs restores the defaults: music on, no valid cookie, not logged in and a
		// fixed CRM time. IsUnzipUnitAsset keeps the true set above.
		PlayerPrefsManager.RemovePlayerPrefs();
		Assert.True(PlayerPrefsManager.IsOnMusic());
		Assert.False(PlayerPrefsManager.isValidCookieInfo());
		Assert.False(PlayerPrefsManager.IsAlreadyLogin());
		Assert.Equal(new DateTime(1970, 1, 1, 12, 0, 0), PlayerPrefsManager.GetShowTimeForCRM());
		Assert.True(PlayerPrefsManager.IsUnzipUnitAsset);
	}

	[Fact]
	public void TheLanguageDefaultsToPortugueseThereAndChangesShowAtOnce()
	{
		// The system language only matters when RemovePlayerPrefs picks the default, so switching
		// it back to English afterwards leaves Portuguese selected.
		Application.systemLanguage = SystemLanguage.Portuguese;
		PlayerPrefsManager.RemovePlayerPrefs();
		Application.systemLanguage = SystemLanguage.English;
		Assert.Equal(LangPack.LangType.POR, LangPack.langType);
		Assert.Equal("Aviso", LangPack.Get("PopupTitle_Warning"));
		// ToggleLang changes what LangPack returns at once, with no reload.
		PlayerPrefsManager.ToggleLang();
		Assert.Equal("Warning", LangPack.Get("PopupTitle_Warning"));
		PlayerPrefsManager.SetLangType(1);
		Assert.Equal("Aviso", LangPack.Get("PopupTitle_Warning"));
		// GetLang still reads 1 with the cache flag cleared, so the choice made by SetLangType
		// persists.
		ForgetCache();
		Assert.Equal(1, PlayerPrefsManager.GetLang());
		// An unknown key comes back unchanged.
		Assert.Equal("NoSuchKey", LangPack.Get("NoSuchKey"));
		// Unit names follow the language as well: type 1 and type 0 give different names for unit
		// 1100.
		Assert.Equal("TITA", UnitTable.GetUnitData(1100).name);
		PlayerPrefsManager.SetLangType(0);
		Assert.Equal("TITAN", UnitTable.GetUnitData(1100).name);
	}

	[Fact]
	public void SignInCallsBackOnceForMembersGuestsAndFailures()
	{
		Application.platform = RuntimePlatform.Android;
		// On Android, SignIn opens sign-in through the bridge and waits for onLoginSuccess or
		// onLoginFail.
		Manager.SignIn((ok, result) => m_calls.Add(ok + " " + result));
		Assert.Contains("OpenSignin", AN_4Game.calls);
		// The reply is split on '|' into id, name and profile URL. The repeated reply adds nothing
		// to m_calls, so the callback is used only once.
		Manager.onLoginSuccess("7|Kim|http://host/p.png");
		Manager.onLoginSuccess("7|Kim|http://host/p.png");
		Assert.True(Manager.isMember);
		Assert.Equal("7", Manager.id);
		Assert.Equal("http://host/p.png", Manager.user.profileURL);

		Manager.Regester((ok, result) => m_calls.Add(ok + " " + result));
		// A bare "Guest" reply logs in without membership and leaves the id empty.
		Manager.onLoginSuccess("Guest");
		Assert.True(Manager.isLogin);
		Assert.False(Manager.isMember);
		Assert.Equal(string.Empty, Manager.id);

		Manager.SignIn((ok, result) => m_calls.Add(ok + " " + result));
		Manager.onLoginFail("denied");
		Assert.False(Manager.isLogin);
		Assert.Equal(new[] { "True 7|Kim|http://host/p.png", "True Guest", "False denied" }, m_calls);
	}

	[Fact]
	public void AMembersLogoutGoesBackToTheTitleAndAGuestsDoesNot()
	{
		// Guest logout: the scene stays on Lobby and the stored login flag survives.
		Application.LoadLevel("Lobby");
		Manager.onLoginSuccess("Guest");
		PlayerPrefsManager.SetAlreadyLogin();
		Manager.onLogout(string.Empty);
		Assert.Equal("Lobby", Application.loadedLevelName);
		Assert.True(PlayerPrefsManager.IsAlreadyLogin());

		// A member's logout clears the user, hides the menu, clears the login flag, resets EFC and
		// loads Title.
		SceneManager.LoadEFCScene();
		Manager.onLoginSuccess("7|Kim|p");
		Manager.visibleXPlay("true");
		Manager.onLogout(string.Empty);
		Assert.Null(Manager.user);
		Assert.False(Manager.isVisible);
		Assert.False(PlayerPrefsManager.IsAlreadyLogin());
		Assert.False(EFC.isInited);
		Assert.Equal("Title", Application.loadedLevelName);

		Manager.DebugLogin();
		Manager.Logout_NotMoveScene();
		Assert.False(Manager.isLogin);
		Assert.False(Manager.isMember);
	}

	[Fact]
	public void BundlesFillFromTheStoreAndOffItTheListStaysEmpty()
	{
		// Off Android the callback gets true at once and the list stays empty.
		Manager.GetBundleList(ok => m_calls.Add("off " + ok));
		Assert.Empty(Manager.bundleList);

		Application.platform = RuntimePlatform.Android;
		Manager.GetBundleList(ok => m_calls.Add("store " + ok));
		// Bundles are separated by '/' and fields by '|'. For "b|B|d|200|9|1.99|USD" the fourth
		// field gives credits 200 and the sixth gives price 1.99.
		Manager.GetBundleSuccess("a|A|d|100|5|0.99|USD/b|B|d|200|9|1.99|USD");
		Assert.Equal(new[] { "a", "b" }, Manager.bundleList.Keys);
		Assert.Equal(1.99f, Manager.bundleList["b"].price);
		Assert.Equal(200L, Manager.bundleList["b"].credits);
		Manager.GetBundleList(ok => m_calls.Add("failed " + ok));
		Manager.GetBundleFail("no store");
		Assert.Equal(new[] { "off True", "store True", "failed False" }, m_calls);
	}

	[Fact]
	public void OnAndroidAPurchaseWaitsForTheStoreOneAtATime()
	{
		Application.platform = RuntimePlatform.Android;
		Manager.onLoginSuccess("7|Kim|p");
		// The second BuyBundle comes while the first still waits for the store. It neither reaches
		// the bridge nor calls back, and the loading indicator stays up.
		Manager.BuyBundle("a", Bought);
		Manager.BuyBundle("b", Bought);
		Assert.True(Loading.isShow);
		Assert.Equal(new[] { "BuyProduct a" }, AN_4Game.calls.FindAll(c => c.StartsWith("Buy")));
		// "tx|100" gives transaction id "tx"; the nick name comes from the earlier login.
		Manager.BuySuccess("tx|100");
		Assert.False(Loading.isShow);

		Manager.BuyBundle("b", Bought);
		// A failure and a cancel each call back with paid and success both false and an empty
		// transaction.
		Manager.BuyFail("declined");
		Manager.BuyBundle("c", Bought);
		Manager.BuyCancel("cancelled");
		Assert.False(Loading.isShow);
		// A pending-transaction reply adds no callback.
		Manager.BuyPendingTransaction("tx2");
		Assert.Equal(new[] { "True True tx Kim", "False False  ", "False False  " }, m_calls);

		Application.platform = RuntimePlatform.WindowsEditor;
		// Off Android the purchase ends with paid true but no successful transaction, and the
		// later store reply adds nothing.
		Manager.BuyBundle("d", Bought);
		Manager.BuySuccess("tx|1");
		Assert.Equal("True False  ", m_calls[3]);
		Assert.Equal(4, m_calls.Count);
	}

	[Fact]
	public void OffAndroidAnInterstitialOpensOnceLoadedAndLoadsTheNext()
	{
		// Off Android the first call only loads the ad, with no callback. The second shows it,
		// calls back at once and starts loading the next one.
		Manager.ShowInterstitial(() => m_calls.Add("closed"));
		Assert.Empty(m_calls);
		Assert.True(Manager.isLoadInterstitial);
		Manager.ShowInterstitial(() => m_calls.Add("closed"));
		Assert.Equal(new[] { "closed" }, m_calls);
		Assert.True(Manager.isLoadInterstitial);

		Application.platform = RuntimePlatform.Android;
		// On Android the callback waits for OnCloseInterstitial, which also asks the bridge to
		// load the next ad.
		Manager.ShowInterstitial(() => m_calls.Add("android"));
		Manager.OnCloseInterstitial(string.Empty);
		Assert.Equal(new[] { "ShowInterstitial", "LoadInterstitial" }, AN_4Game.calls);
		Assert.Equal(new[] { "closed", "android" }, m_calls);
	}

	[Fact]
	public void BannersTrackingAndTheServerUrlReachTheBridgeOnlyOnAndroid()
	{
		// Off Android, OpenXplayMenu is the only one of these calls that reaches the bridge.
		Manager.ShowBanner(TextAnchor.UpperLeft, 2);
		Manager.HideBanner();
		Manager.GetServerURL();
		SendLog.Send(SendLog.LogType.track_game_shop_purchase_init);
		Manager.OpenXplayMenu();
		Assert.Equal(new[] { "OpenXplayMenu" }, AN_4Game.calls);

		Application.platform = RuntimePlatform.Android;
		Manager.ShowBanner(TextAnchor.UpperLeft, 2);
		Manager.ShowBanner(TextAnchor.LowerRight, 1);
		Manager.HideBanner();
		Manager.GetServerURL();
		SendLog.Send(SendLog.LogType.track_game_shop_purchase_init);
		SendLog.Send(SendLog.LogType.track_game_offerwall_credits_get, 100);
		// Banner calls pass the anchor and size as numbers. A log without a value sends an empty
		// value field.
		Assert.Equal(new[] { "OpenXplayMenu", "ShowBanner 51 2", "ShowBanner 85 1", "HideBanner", "GetServerURL",
			"SendLog track_game_shop_purchase_init  -999", "SendLog track_game_offerwall_credits_get 100 -999" }, AN_4Game.calls);
	}
}
