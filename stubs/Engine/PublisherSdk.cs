// Stand-in for the publisher SDK's native bridges (sign-in, store, ads, tracking on Android and
// iOS). Those services are not rebuilt: a call only leaves its name and arguments in calls, and
// no answer comes back.
using System.Collections.Generic;

public static class AN_4Game
{
	public static List<string> calls = new List<string>();

	static void _Call(string call) { calls.Add(call); }

	public static void OpenSignin() { _Call("OpenSignin"); }
	public static void SendLog(string tag, string extra, int value) { _Call(string.Format("SendLog {0} {1} {2}", tag, extra, value)); }
	public static void OpenXplayMenu() { _Call("OpenXplayMenu"); }
	public static void Logout() { _Call("Logout"); }
	public static void GetBundles() { _Call("GetBundles"); }
	public static void BuyProduct(string productId) { _Call("BuyProduct " + productId); }
	public static void LoadInterstitial() { _Call("LoadInterstitial"); }
	public static void ShowInterstitial() { _Call("ShowInterstitial"); }
	public static void ShowBanner(int tag, int tagNum) { _Call(string.Format("ShowBanner {0} {1}", tag, tagNum)); }
	public static void HideBanner() { _Call("HideBanner"); }
	public static void GetServerURL() { _Call("GetServerURL"); }
}

public static class IOS_4Game
{
	public static void SignIn() { }
	public static void Regester() { }
	public static void SignOut() { }
}
