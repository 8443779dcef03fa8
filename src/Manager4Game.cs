/*
 * Bridges the game to platform login, store, ad and banner calls, choosing the Android or iOS
 * entry point from Application.platform and elsewhere doing nothing or simulating a result.
 * Requests store a callback in a field. The matching one-string result methods turn the result
 * into values, take the stored callback, clear the field and then invoke it, so a callback may
 * start a new request without losing it and a repeated result calls nothing. Login state lives in
 * user and isLogin and bundles in bundleList, and the object survives scene loads.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Manager4Game : SA_Singleton<Manager4Game> {
    /// <summary>
    /// Null for a guest login or when logged out; a guest still has isLogin true.
    /// </summary>
    public UserInfo user;
    /// <summary>
    /// An instance field, unlike the static bundle, buy and interstitial callbacks; a second SignIn
    /// or Regester before a result replaces the first callback.
    /// </summary>
    public Action<bool, string> OnLogin;
    public bool isVisible;
    public bool isLoadInterstitial;

    /// <summary>
    /// Keyed by product id; filled only by GetBundleSuccess and emptied by each GetBundleList call.
    /// </summary>
    public Dictionary<string, BundleInfo> bundleList = new Dictionary<string, BundleInfo>();

    public string id {
        get {
            // Empty whenever there is no member user, which covers both guests and the logged-out
            // state.
            return user != null ? user.id : string.Empty;
        }
    }

    public bool isMember {
        get {
            return user != null;
        }
    }

    /// <summary>
    /// Set true only by onLoginSuccess and DebugLogin; every sign-in, register and logout call
    /// clears it first.
    /// </summary>
    public bool isLogin { get; private set; }
    
	void Awake () {
		// Keeps this object and its pending callbacks alive across scene loads.
		DontDestroyOnLoad(gameObject);
        isLogin = false;

        SendLog.Send(SendLog.LogType.track_game_app_start, string.Empty, -999);
	}

    protected override void OnApplicationQuit()
    {
        base.OnApplicationQuit();
        SendLog.Send(SendLog.LogType.track_game_app_exit, string.Empty, -999);
    }

    /// <summary>
    /// On WP8 and other platforms nothing is called, so the callback stays stored until a result
    /// method runs.
    /// </summary>
    public void SignIn(Action<bool, string> callBack)
    {
        isLogin = false;
        OnLogin = callBack;
        
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                AN_4Game.OpenSignin();
                break;
            case RuntimePlatform.IPhonePlayer:
                IOS_4Game.SignIn();
                break;
            case RuntimePlatform.WP8Player:
                break;
        }
    }

    public void TrackEvent(string tag, string extra, int value)
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                AN_4Game.SendLog(tag, extra, value);
                break;
        }
    }

    /// <summary>
    /// On Android this opens the same sign-in screen as SignIn; only iOS has a separate register
    /// call.
    /// </summary>
    public void Regester(Action<bool, string> callBack)
    {
        isLogin = false;
        OnLogin = callBack;
        
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                AN_4Game.OpenSignin();
                break;
            case RuntimePlatform.IPhonePlayer:
                IOS_4Game.Regester();
                break;
            case RuntimePlatform.WP8Player:
                break;
        }
    }

    public void OpenXplayMenu()
    {
        // Called directly on every platform, without the platform switch the other methods use.
        AN_4Game.OpenXplayMenu();
    }

    public void Logout()
    {
        isLogin = false;

        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                AN_4Game.Logout();
                break;
            case RuntimePlatform.IPhonePlayer:
                IOS_4Game.SignOut();
                break;
            case RuntimePlatform.WP8Player:
                break;
        }
    }

    /// <summary>
    /// Unlike Logout, this clears user before the platform call, so a later onLogout finds isMember
    /// false and skips the reset and the scene change.
    /// </summary>
    public void Logout_NotMoveScene() {
        isLogin = false;

        user = null;
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                AN_4Game.Logout();
                break;
            case RuntimePlatform.IPhonePlayer:
                IOS_4Game.SignOut();
                break;
            case RuntimePlatform.WP8Player:
                break;
        }

    }

    public void visibleXPlay(string visible)
    {
        // Only the exact lowercase string "true" counts; any other value, including "True", sets
        // false.
        if (visible == "true") {
            isVisible = true;
        } else {
            isVisible = false;            
        }
    }

    public void onLogout(string result)
    {
        isVisible = false;

        // For guests only isVisible changes. For members, the login caches are reset, unused
        // assets are unloaded and a collection is forced before the lobby-to-title scene load.
        if (isMember) {
            user = null;

            EFC.ResetInited();
            PlayerPrefsManager.ResetAlreadyLogin();

            Resources.UnloadUnusedAssets();
						GC.Collect();
					
            SceneManager.LoadLobbySceneToTitle();
        }
    }

    public void onLoginSuccess(string result)
    {
        // The result is either "Guest" or id|nickName|profileURL; for example "u1|Hero|pic" gives
        // id "u1". Fewer than three fields throws before isLogin is set, which leaves the callback
        // stored.
        if (result != "Guest")
        {
            string[] userInfo = result.Split('|');
            user = new UserInfo();
            user.id = userInfo[0];
            user.nickName = userInfo[1];
            user.profileURL = userInfo[2];
        }
        else
        {
            user = null;
        }

        isLogin = true;

        if (OnLogin != null) {
            Action<bool, string> temp = OnLogin;
            OnLogin = null;
            temp(true, result);
        }
    }

    public void DebugLogin()
    {
        // Sets a fixed member user without any platform call and without touching OnLogin.
        user = new UserInfo();
        user.id = "debugTest";
        user.nickName = "Test";
        user.profileURL = "http://cdn.game.example/images/avatars/2.png";
        isLogin = true;
    }

    public void onLoginFail(string errorResult)
    {
        isLogin = false;

        if (OnLogin != null) {
            Action<bool, string> temp = OnLogin;
            OnLogin = null;
            temp(false, errorResult);
        }
    }

    /// <summary>
    /// Static, so shared by every instance; holds at most one pending bundle request, and a second
    /// call replaces it.
    /// </summary>
    static Action<bool> GetBundleCallBack;

    public void GetBundleList(Action<bool> callBack)
    {
        // Cleared even when the platform call is skipped, so non-Android platforms report success
        // with an empty list.
        bundleList.Clear();
        
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                GetBundleCallBack = callBack;
                AN_4Game.GetBundles();
                break;
            default:
                if (callBack != null) {
                    callBack(true);
                }
                break;
        }
    }

    public void GetBundleSuccess(string result)
    {
        // Products are split by '/' and fields by '|' in the order productID, title, desc,
        // credits, axPrice, price, currency, as in "p1|Gold|desc|100|0|0.99|USD". A parse failure,
        // too few fields or a repeated productID throws, leaving the callback stored and the list
        // partly filled.
        string[] products = result.Split('/');

        for (int i = 0; i < products.Length; i++)
        {
            string[] productInfo = products[i].Split('|');
            BundleInfo product = new BundleInfo();
            product.productID = productInfo[0];
            product.title = productInfo[1];
            product.desc = productInfo[2];
            product.credits = long.Parse(productInfo[3]);
            product.axPrice = long.Parse(productInfo[4]);
            product.price = float.Parse(productInfo[5]);
            product.currency = productInfo[6];
            bundleList.Add(product.productID, product);
        }

        if (GetBundleCallBack != null) {
            Action<bool> temp = GetBundleCallBack;
            GetBundleCallBack = null;
            temp(true);
        }
    }

    public void GetBundleFail(string message)
    {
        if (GetBundleCallBack != null) {
            Action<bool> temp = GetBundleCallBack;
            GetBundleCallBack = null;
            temp(false);
        }
    }

    static Action<bool, TransactionInfo> BuyCallBack;

    public void BuyBundle(string productId, Action<bool, TransactionInfo> callBack)
    {
        // While a purchase waits for its result, further BuyBundle calls are ignored and their
        // callback is never invoked.
        if (BuyCallBack != null) {
            return;
        }

        Debug.LogWarning("productId : " + productId);
        Loading.Enable("BuyItem");
        
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                BuyCallBack = callBack;
                AN_4Game.BuyProduct(productId);
                break;
            default:
                // Non-Android platforms answer at once with a TransactionInfo whose success is
                // false.
                TransactionInfo bundle = new TransactionInfo();
                bundle.success = false;
                bundle.message = "Teat";
                if (callBack != null) {
                    callBack(true, bundle);
                }
                break;
        }
    }

    public void BuySuccess(string result)
    {
        if (BuyCallBack != null) {
            TransactionInfo bundle = new TransactionInfo();
            bundle.success = true;

            // The result is transactionId|credits, so "t9|500" gives credits 500. User is read
            // below, so this needs a member login; with user null the read throws before the
            // callback is cleared.
            string[] product = result.Split('|');
            bundle.transactionId = product[0];
            bundle.credits = int.Parse(product[1]);
            bundle.nickName = user.nickName;
            bundle.id = user.id;
            bundle.udid = (SystemInfo.deviceUniqueIdentifier);
            Action<bool, TransactionInfo> temp = BuyCallBack;
            BuyCallBack = null;
            temp(true, bundle);
        }

        // Runs whether or not a callback was pending, closing the loading shown by BuyBundle.
        Loading.Disable("BuyItem");
    }

    public void BuyFail(string result)
    {
        Debug.Log("Buy Fail : " + result);

        if (BuyCallBack != null) {
            TransactionInfo bundle = new TransactionInfo();
            bundle.success = false;
            bundle.message = result;
            Action<bool, TransactionInfo> temp = BuyCallBack;
            BuyCallBack = null;
            temp(false, bundle);
        }

        Loading.Disable("BuyItem");
    }

    public void BuyCancel(string result)
    {
        Debug.Log("Buy Cancel : " + result);

        if (BuyCallBack != null) {
            TransactionInfo bundle = new TransactionInfo();
            bundle.success = false;
            bundle.message = result;
            Action<bool, TransactionInfo> temp = BuyCallBack;
            BuyCallBack = null;
            temp(false, bundle);
        }

        Loading.Disable("BuyItem");
    }

    public void BuyPendingTransaction(string result)
    {
        // Only logs; any pending BuyCallBack and the loading stay as they are.
        Debug.Log("BuyPendingTransaction : " + result);
    }

    public void LoadInterstitial()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                AN_4Game.LoadInterstitial();
                break;
            default:
                OnLoadInterstitial(string.Empty);
                break;
        }
    }

    /// <summary>
    /// When no ad is loaded, it starts a load and drops callBack, so callBack runs only if an ad
    /// was ready.
    /// </summary>
    public void ShowInterstitial(Action callBack)
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                if (isLoadInterstitial)
                {
                    InterstitialCallBack = callBack;
                    AN_4Game.ShowInterstitial();
                }
                else
                {
                    LoadInterstitial();
                }
                break;
            default:
                if (isLoadInterstitial)
                {
                    // Simulates a full show: open clears the loaded flag, then close invokes
                    // callBack and reloads, which on these platforms marks an ad as loaded again
                    // at once.
                    OnOpenInterstitial(string.Empty);
                    InterstitialCallBack = callBack;
                    OnCloseInterstitial(string.Empty);
                }
                else
                {
                    LoadInterstitial();
                }
                break;
        }
    }

    public void OnLoadInterstitial(string result)
    {
        isLoadInterstitial = true;
    }

    public void OnOpenInterstitial(string result)
    {
        isLoadInterstitial = false;
    }

    static Action InterstitialCallBack;

    public void OnCloseInterstitial(string result)
    {
        if (InterstitialCallBack != null) {
            Action temp = InterstitialCallBack;
            InterstitialCallBack = null;
            temp();
        }

        // Always starts loading the next ad after a close.
        LoadInterstitial();
    }

    /// <summary>
    /// Asks the server again for the user's wealth, missions and obtained gold; the lobby UI only
    /// refreshes on success and only if it exists.
    /// </summary>
    public void RefreshWealth(string productId)
    {
    	List<Dictionary<string, object>> entities = new List<Dictionary<string, object>>();
		// Asks for the user fields id, wealth, hasMissions and crm, plus obtainGold from the
		// nested userRecord entity.
		entities.Add(Util.CreateEntityReq("user", -1, new object[]{ "id", "wealth", "hasMissions", "crm", Util.CreateEntityReq("userRecord", -1, new object[]{ "obtainGold" }) }));

        Debug.Log("RefreshWealth");
    	JSON.post(Config.URL_ENTITY, 
    		              new Dictionary<string, object>() {{"entities", entities}}, 
    		              (status, data) => 
    		              {
							if (status == HttpManager.HttpStatus.Ok)
							{
								bool success = data.GetBoolean("success");
								int statusCode = data.GetInt("status");

                                if (success && LobbyUIManager.Instance != null)
                                {
                                    SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.slotmachine_lever.ToString(), false);
    								LobbyUIManager.Instance.Refresh();
                                }
							}
							else
							{
                                // Retry sends the same request again with the same productId; the
                                // second action does nothing, which ends the refresh.
                                ConnectErrorPopup.ShowRetryPopup(() => 
                                    {
                                        RefreshWealth(productId);
                                    }, 
                                    () => {
                                      
                                    });
							}
    		              }, Aes.Type.Default, true);
    }

    /// <summary>
    /// Each of the nine anchors maps to its own tag value, which is passed with tagNum to the
    /// Android banner call; other platforms show nothing.
    /// </summary>
    public void ShowBanner(TextAnchor anchor, int tagNum)
    {
        int tag = 81;

        switch (anchor)
        {
            case TextAnchor.LowerCenter:
                tag = 81;
                break;
            case TextAnchor.LowerLeft:
                tag = 83;
                break;
            case TextAnchor.LowerRight:
                tag = 85;
                break;
            case TextAnchor.MiddleCenter:
                tag = 17;
                break;
            case TextAnchor.MiddleLeft:
                tag = 19;
                break;
            case TextAnchor.MiddleRight:
                tag = 21;
                break;
            case TextAnchor.UpperCenter:
                tag = 49;
                break;
            case TextAnchor.UpperLeft:
                tag = 51;
                break;
            case TextAnchor.UpperRight:
                tag = 53;
                break;
        }

        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                AN_4Game.ShowBanner(tag, tagNum);
                break;
        }
    }

    public void HideBanner()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                AN_4Game.HideBanner();
                break;
        }
    }

    public void GetServerURL()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                AN_4Game.GetServerURL();
                break;
        }
    }

    public void SetServerURL(string url)
    {
        Debug.Log("URL : " + url);
        // Stores the received url in Config.BASE_URL as it is.
        Config.BASE_URL = url;
    }

    public class UserInfo
    {
        public string id;
        public string nickName;
        public string profileURL;
    }

    /// <summary>
    /// One store product as filled in by GetBundleSuccess.
    /// </summary>
    public class BundleInfo
    {
        public string productID;
        public string title;
        public string desc;
        public long credits;
        public long axPrice;
        public float price;
        public string currency;
    }

    /// <summary>
    /// Result of BuyBundle: a success carries transactionId, credits and the member's id, nickName
    /// and device id, while a failure or cancel sets only success false and message.
    /// </summary>
    public class TransactionInfo
    {
        public string transactionId;
        public int credits;
        public string nickName;
        public string id;
        public string udid;
        public bool success;
        public string message;
    }
}
