/*
 * Tests the calls to the game server against a local server that answers each request with the
 * Player reply. ServePlayer fills that reply's errors map, keyed by request path, to make chosen
 * calls fail. Unreachable points the manager at a closed port to cause connection errors. Checks
 * cover User.myInfo after RefreshWealth has loaded the reply, the callbacks in m_calls, the
 * request lines the server records as a path, a space and a JSON body, and the popups left in the
 * scene.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ServerTests : TestHost
{
	/// <summary>
	/// Single quotes become double quotes in Serve, and ServePlayer swaps the ERRORS placeholder
	/// for the body of the errors object.
	/// </summary>
	const string Player = "{'user':{'id':7,'fullname':'Kim','maximumClearRound':4,'stage':{'clearStageId':2,'currentStageId':3},"
		+ "'wealth':{'star':3,'gold':1200,'stone':30,'friendPoint':80,'remainTimeStar':-1000},"
		+ "'userRecord':{'playCount':{'daily':3,'cumulative':40}},"
		+ "'hasMissions':[{'id':1,'type':'playCount','term':0,'target':5,'lastUpdated':'20260101000000'}],"
		+ "'messages':[{'id':21,'text':'Hi','takeType':'stone','remainTime':5000}],"
		+ "'friends':[{'id':31,'fullname':'Ana','localRanking':2,'stage':{'clearStageId':3}}]},"
		+ "'users':[{'id':41,'fullname':'Cid'},{'id':42,'fullname':'Dee'}],'errors':{ERRORS}}";

	List<string> m_calls = new List<string>();

	void ServePlayer(string errors = "")
	{
		Serve(Player.Replace("ERRORS", errors));
	}

	/// <summary>
	/// Records the status and the reply's success flag, so one answer reads like "Ok True".
	/// </summary>
	void Answer(HttpManager.HttpStatus status, JSONObject data)
	{
		m_calls.Add(status + " " + data.GetBoolean("success"));
	}

	int Posts(string path)
	{
		// Matching the path plus a space stops a path from also counting requests to longer paths
		// that begin with it.
		return server.requests.Count(r => r.StartsWith(path + " "));
	}

	static string[] Popups()
	{
		// Lists each popup by type name and description, to check which warning text was shown.
		return Find<EarthKeeperPopupUI>().Select(p => p.GetType().Name + ":" + p.descLabel.text).ToArray();
	}

	[Fact]
	public void ReplyUserLandsInMyInfoAndUpdatesInPlace()
	{
		ServePlayer();
		SA_Singleton<Manager4Game>.Instance.RefreshWealth(string.Empty);
		User user = User.myInfo;
		// The reply sends star 3 with a negative remainTimeStar, and the star count reads back as
		// 4.
		Assert.Equal(4, user.wealth.star);
		Assert.Equal(1200, user.wealth.gold);
		Assert.Equal(40, user.userRecord.playCount(Record.RecordType.cumulative));
		Assert.Equal("Hi", user.messages[0].text);
		Assert.Equal(TakeType.stone, user.messages[0].rewardType);
		Assert.Equal("Ana", user.friends[31].fullname);
		Assert.Equal(3, user.friends[31].stage.clearStageId);
		Mission mission = user.missions[0];
		mission.clear = true;

		server.Stop();
		Serve(Player.Replace("'clearStageId':2,'currentStageId':3", "'clearStageId':4").Replace("ERRORS", ""));
		SA_Singleton<Manager4Game>.Instance.RefreshWealth(string.Empty);
		// The later reply updates the existing User and its missions in place, so held references
		// and the local clear flag survive.
		Assert.Same(user, User.myInfo);
		Assert.Same(mission, user.missions[0]);
		Assert.True(mission.clear);
		// The old clear id 2 moves to prevClearStageId. With no currentStageId in the reply, the
		// current stage reads 5.
		Assert.Equal(new[] { 2, 4, 5 }, new[] { user.stage.prevClearStageId, user.stage.clearStageId, user.stage.currentStageId });
		// Only the second server's requests are counted, since the first server was stopped.
		Assert.Equal(1, Posts(Config.URL_ENTITY));
	}

	[Fact]
	public void RefreshWealthRedrawsTheLobbyAndSendsTheSessionCookieBack()
	{
		ServePlayer();
		LobbyUIManager lobby = Program.BuildLobby();
		SA_Singleton<Manager4Game>.Instance.RefreshWealth(string.Empty);
		Assert.Equal("1200", lobby.goldLabel.text);
		Assert.Equal(new[] { "slotmachine_lever" }, SoundManager.instance.effectSource.played);
		string cookie = PlayerPrefsManager.GetCookieInfo();
		Assert.StartsWith("session=", cookie);
		// The second refresh sends the stored cookie back, and the stored value stays the same.
		SA_Singleton<Manager4Game>.Instance.RefreshWealth(string.Empty);
		Assert.Equal(cookie, PlayerPrefsManager.GetCookieInfo());
	}

	[Fact]
	public void AsseptRewardLogsTheMissionAndCallsBack()
	{
		ServePlayer();
		Application.platform = RuntimePlatform.Android;
		SA_Singleton<Manager4Game>.Instance.RefreshWealth(string.Empty);
		Mission.AsseptReward(User.myInfo.missions[0], Answer);
		Assert.Equal(new[] { "Ok True" }, m_calls);
		// On Android the mission is logged by its type and target, "playCount_5".
		Assert.Contains("SendLog track_game_gameplay_mission playCount_5 -999", AN_4Game.calls);
		Assert.Contains("\"missionId\":1", server.requests.Last());
	}

	[Fact]
	public void AsseptMessagePostsTheMessageAndCallsBack()
	{
		ServePlayer();
		Message.AsseptMessage(21, Answer);
		Assert.Equal(new[] { "Ok True" }, m_calls);
		Assert.StartsWith(Config.URL_MESSAGE_ACCEPT + " {\"messageId\":21,", server.requests.Last());
		Assert.Empty(Popups());
	}

	[Fact]
	public void AcceptFailuresWarnWithTheServerMessageAndAConnectionErrorDoesNotCallBack()
	{
		// A path maps either to one message or to a list; only the first entry of a list is shown.
		ServePlayer("'/mission/accept':'Already taken','/message/accept':['Expired','Other']");
		SA_Singleton<Manager4Game>.Instance.RefreshWealth(string.Empty);
		Mission.AsseptReward(User.myInfo.missions[0], Answer);
		Message.AsseptMessage(21, Answer);
		// A server-side failure still calls back, with status Ok and success false.
		Assert.Equal(new[] { "Ok False", "Ok False" }, m_calls);
		Assert.Equal(new[] { "InfoPopup:Already taken", "InfoPopup:Expired" }, Popups());

		// Clears the scene so that only the popups from the connection errors are counted.
		EngineLoop.Clear();
		Unreachable();
		Mission.AsseptReward(User.myInfo.missions[0], Answer);
		Message.AsseptMessage(21, Answer);
		// A connection error does not call back; each call leaves an Ok-type ConnectErrorPopup
		// instead.
		Assert.Equal(2, m_calls.Count);
		Assert.Equal(2, Find<ConnectErrorPopup>().Count(p => p.popupType == EarthKeeperPopupUI.PopupType.Ok));
	}

	[Fact]
	public void ClearMissionsCountDailyForTermZeroCumulativeOtherwiseAndTheBestRound()
	{
		User user = new User(new JSONObject(("{'maximumClearRound':4,'userRecord':{'winCount':{'daily':2,'cumulative':9},'reinforceCount':{'daily':0,'cumulative':3}},"
			+ "'hasMissions':[{'id':1,'type':'winCount','term':0,'target':2},{'id':2,'type':'winCount','term':0,'target':3},{'id':3,'type':'winCount','term':1,'target':9},"
			+ "{'id':4,'type':'reinfoceCount','term':1,'target':3},{'id':5,'type':'efcRoundClear','term':0,'target':5},{'id':6,'type':'winCount','term':1,'target':1,'acceptReward':true}],"
			+ "'hasAchievements':[{'id':11,'type':'efcRoundClear','term':1,'target':4}]}").Replace('\'', '"')));
		// Term 0 uses the daily count and other terms the cumulative one. Id 1 has 2 of 2 daily,
		// id 3 has 9 of 9 and id 4 has 3 of 3. Id 2 has only 2 of 3, id 5 round 4 of 5, and id 6
		// already accepted its reward.
		Assert.Equal(new[] { 1, 3, 4 }, user.GetClearMissions().Select(m => m.id));
		Assert.True(user.missions[0].clear);
		Assert.False(user.missions[5].clear);
		// The first call marks the missions clear, so the second call returns none.
		Assert.Empty(user.GetClearMissions());
		Assert.Equal(new[] { 11 }, user.GetClearAchievements().Select(m => m.id));
	}

	[Fact]
	public void BuyProductPostsAndAConnectionErrorOffersARetryThatPostsAgain()
	{
		ServePlayer();
		// With no server reachable the purchase does not call back and leaves a Retry popup.
		Unreachable();
		Wealth.BuyProduct(1, Answer);
		ConnectErrorPopup retry = Find<ConnectErrorPopup>().Single();
		Assert.Equal(EarthKeeperPopupUI.PopupType.Retry, retry.popupType);
		Assert.Empty(m_calls);

		// Pointing back at the running server before the retry lets the repeated post succeed; it
		// is the only request the server sees.
		SA_Singleton<Manager4Game>.Instance.SetServerURL(server.prefix);
		retry.OnClickOk();
		Assert.Equal(new[] { "Ok True" }, m_calls);
		Assert.StartsWith("/product/buy {\"productId\":1,\"entities\":[{\"class\":\"user\"", server.requests.Single());
	}

	[Fact]
	public void TransactionPurchaseCarriesTheStoreFields()
	{
		ServePlayer();
		Manager4Game.TransactionInfo paid = new Manager4Game.TransactionInfo() { transactionId = "tx1", credits = 100, id = "7", nickName = "Kim", udid = "u" };
		Wealth.BuyProduct(4, paid, false, Answer);
		Assert.Equal(new[] { "Ok True" }, m_calls);
		Assert.Contains("\"transactionId\":\"tx1\",\"credits\":100,\"id\":\"7\",\"nickName\":\"Kim\",\"udid\":\"u\",\"fromCRM\":false", server.requests[0]);
	}

	[Fact]
	public void CouponCallsBackOnEveryStatus()
	{
		ServePlayer();
		Wealth.InputCoupon("ABC", Answer);
		Unreachable();
		Wealth.InputCoupon("ABC", Answer);
		// Both success and a connection error reach the callback, with status "Error" on failure.
		Assert.Equal(new[] { "Ok True", "Error False" }, m_calls);
		Assert.Contains("\"number\":\"ABC\"", server.requests[0]);
	}

	[Fact]
	public void RandomUsersAreFetchedOncePerMinuteAndSearchAlwaysPosts()
	{
		OtherUserManager.UpdateRandomUsers(new List<JSONObject>());
		ServePlayer();
		OtherUserManager.GetRandomUser(() => m_calls.Add("random"));
		// Within the minute the second call uses the stored list and posts nothing, but still
		// calls back.
		OtherUserManager.GetRandomUser(() => m_calls.Add("random"));
		Assert.Equal(1, Posts(Config.URL_FRIEND_SUGGEST));
		Assert.Equal(new[] { 41, 42 }, OtherUserManager.randomUsers.Keys);
		OtherUserManager.GetSearchUser("Cid", () => m_calls.Add("search"));
		OtherUserManager.GetSearchUser("Cid", () => m_calls.Add("search"));
		Assert.Equal(2, Posts(Config.URL_FRIEND_FIND));
		Assert.Equal(new[] { "random", "random", "search", "search" }, m_calls);
	}

	[Fact]
	public void UsersLeaveTheCacheOnlyWhenNoListHoldsThem()
	{
		List<JSONObject> both = new List<JSONObject>() { new JSONObject("{\"id\":41}"), new JSONObject("{\"id\":42}") };
		OtherUserManager.UpdateRandomUsers(both);
		OtherUserManager.UpdateFindUsers(both.Take(1).ToList());
		// Emptying the random list drops 42, which only that list held. Id 41 stays because the
		// find list holds it too.
		OtherUserManager.UpdateRandomUsers(new List<JSONObject>());
		Assert.Empty(OtherUserManager.randomUsers);
		Assert.NotNull(OtherUserManager.UpdateUserData(new JSONObject("{\"id\":41}")));
		Assert.Same(OtherUserManager.findUsers[41], OtherUserManager.GetUserData(41));
		OtherUserManager.RemoveUserData(41);
		Assert.Null(OtherUserManager.GetUserData(42));
		OtherUserManager.UpdateFindUsers(new List<JSONObject>());
		// Once no list holds 41, it is gone as well.
		Assert.Null(OtherUserManager.GetUserData(41));
	}

	[Fact]
	public void AnUnreachableServerOffersARetryOnlyWhileTheListIsEmpty()
	{
		OtherUserManager.UpdateRandomUsers(new List<JSONObject>());
		Unreachable();
		// The Retry popup appears because the random list is empty; cancelling it still calls
		// back.
		OtherUserManager.GetRandomUser(() => m_calls.Add("random"));
		Assert.Equal(EarthKeeperPopupUI.PopupType.Retry, Find<ConnectErrorPopup>().Single().popupType);
		Find<ConnectErrorPopup>().Single().OnClickCancel();
		Assert.Equal(new[] { "random" }, m_calls);

		OtherUserManager.UpdateFacebookFriends(new List<JSONObject>() { new JSONObject("{\"id\":41}") });
		// With a Facebook list present, the call answers from that list and shows no popup while
		// the server is down.
		OtherUserManager.GetFacebookFriendUser(new List<string>() { "fb1" }, () => m_calls.Add("facebook"));
		Assert.Equal(new[] { "random", "facebook" }, m_calls);
		Assert.Empty(Find<ConnectErrorPopup>());
		// Empties the Facebook list, which TestHost's constructor does not reset.
		OtherUserManager.UpdateFacebookFriends(new List<JSONObject>());
	}
}
