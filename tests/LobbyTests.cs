using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LobbyTests : TestHost
{
	/// <summary>
	/// MISSIONS is replaced with each test's mission list. The daily play count of 3 and the
	/// cumulative win count of 31 are what the mission rows measure against.
	/// </summary>
	const string Lobby = "{'user':{'id':7,'maximumClearRound':6,'stage':{'clearStageId':2},"
		+ "'wealth':{'star':5,'gold':100,'stone':30,'friendPoint':80},"
		+ "'userRecord':{'playCount':{'daily':3,'cumulative':40},'winCount':{'daily':0,'cumulative':31}},"
		+ "'hasMissions':[MISSIONS],"
		+ "'hasAchievements':[{'id':11,'type':'efcRoundClear','term':1,'target':5,'takeType':'star','takeValue':1}],"
		+ "'messages':[{'id':21,'text':'Hi','takeType':'gold','remainTime':90000900},{'id':22,'text':'Yo','takeType':'item','remainTime':1000}],"
		+ "'friends':[{'id':31,'fullname':'Ana','level':12,'localRanking':2,'maximumClearRound':6,'maximumClearTime':3723000,'picture':'p31'},"
		+ "{'id':32,'fullname':'Bo','level':9,'localRanking':1,'maximumClearRound':8},{'id':33,'fullname':'Cyrillianus','level':3,'localRanking':4}]}}";

	/// <summary>
	/// Mission 1 counts daily plays, 3 of 5. Mission 2 counts cumulative wins, 31 of 30, so it can
	/// be claimed. Mission 3 has already been accepted.
	/// </summary>
	const string ThreeMissions = "{'id':1,'type':'playCount','term':0,'target':5,'takeType':'gold','takeValue':100},"
		+ "{'id':2,'type':'winCount','term':1,'target':30,'takeType':'unit','takeValue':2},"
		+ "{'id':3,'type':'loseCount','term':0,'target':0,'acceptReward':true}";

	LobbyUIManager m_lobby;

	void Open(string missions = ThreeMissions)
	{
		Serve(Lobby.Replace("MISSIONS", missions));
		m_lobby = Program.BuildLobby();
		SA_Singleton<Manager4Game>.Instance.RefreshWealth(string.Empty);
	}

	/// <summary>
	/// Inactive rows are included, so rows hidden by a grid are still returned, in child order.
	/// </summary>
	T[] Rows<T>(Component grid) where T : ListObjectBase
	{
		return grid.GetComponentsInChildren<T>(true);
	}

	static void ClosePopups()
	{
		foreach (EarthKeeperPopupUI popup in Find<EarthKeeperPopupUI>())
			UnityEngine.Object.Destroy(popup.gameObject);
	}

	static string[] Popups()
	{
		return Find<EarthKeeperPopupUI>().Select(p => p.GetType().Name + ":" + p.iconSprite.spriteName + ":" + p.descLabel.text).ToArray();
	}

	[Fact]
	public void MissionRowsShowProgressClaimAndComplete()
	{
		Open();
		MissionObject[] rows = Rows<MissionObject>(m_lobby.missionGrid);
		// Three of five plays show as a coloured 3 over 5 and 0.6 on the bar.
		Assert.Equal("[03f302ff]3[-]/5", rows[0].progressText.text);
		Assert.Equal(0.6f, rows[0].progress.value, 3);
		Assert.Equal(new[] { true, false, false }, new[] { rows[0].progress.gameObject.activeSelf, rows[0].acceptButton.gameObject.activeSelf, rows[0].completeIcon.activeSelf });
		Assert.Equal(new[] { false, true, false }, new[] { rows[1].progress.gameObject.activeSelf, rows[1].acceptButton.gameObject.activeSelf, rows[1].completeIcon.activeSelf });
		Assert.Equal(new[] { false, false, true }, new[] { rows[2].progress.gameObject.activeSelf, rows[2].acceptButton.gameObject.activeSelf, rows[2].completeIcon.activeSelf });
		Assert.Equal("0/0", rows[2].progressText.text);
		Assert.Equal("Win 30 stages. Reward: a unit", rows[1].messageLabel.text);
		Assert.Equal("mission_icon_stage", rows[1].missionIcon.spriteName);
	}

	[Fact]
	public void ClaimingShowsTheRewardOfEachTypeAndTheAchievementOnce()
	{
		string[] rewards = { "gold',100", "stone',7", "unit',2", "friendPoint',9", "item',5", "star',3" };
		// The Replace turns each entry into takeType and takeValue, giving six playCount missions
		// with target 1, one for each reward type.
		Open(string.Join(",", rewards.Select((r, i) => string.Format("{{'id':{0},'type':'playCount','term':0,'target':1,'takeType':'{1}}}", i + 1, r.Replace(",", ",'takeValue':")))));
		// The label is cleared so that 100 afterwards shows it was redrawn from the served wealth.
		m_lobby.goldLabel.text = string.Empty;
		SoundManager.instance.effectSource.played.Clear();
		List<string> shown = new List<string>();
		for (int i = 0; i < 6; i++)
		{
			// After SetSelectedIndex(i), the first row holds the next mission to claim, so the six
			// claims come in order.
			m_lobby.missionGrid.SetSelectedIndex(i);
			Rows<MissionObject>(m_lobby.missionGrid)[0].OnClickAcceptButton();
			shown.AddRange(Popups());
			ClosePopups();
		}
		Assert.Equal("100", m_lobby.goldLabel.text);
		Assert.Equal(string.Join(" ", Enumerable.Repeat("btn_main slotmachine_lever", 6)), string.Join(" ", SoundManager.instance.effectSource.played));
		// The achievement popup follows only the first claim.
		Assert.Equal(new[] { "InfoPopup::You got 100 gold.", "EffectPopup:achievement:Achievement cleared!", "InfoPopup::You got 7 stones.", "InfoPopup::You got KNIGHT.", "InfoPopup::You got 9 friend points.", "InfoPopup::You got Shield.", "InfoPopup::You got 3 stars." }, shown);
		Assert.Equal(6, server.requests.Count(r => r.StartsWith(Config.URL_MISSION_ACCEPT)));
	}

	[Fact]
	public void InboxRowsShowTimeLeftAndRewardIconAndAcceptRedraws()
	{
		Open();
		MessageObject[] rows = Rows<MessageObject>(m_lobby.messageGrid);
		// 90000900 ms is just over 25 hours, shown as 1 d 1 h; 1000 ms shows as 0 h.
		Assert.Equal("1 d 1 h left", rows[0].remainTimeLabel.text);
		Assert.Equal("0 h left", rows[1].remainTimeLabel.text);
		Assert.Equal(new[] { "message_icon_gold", "message_icon_admin" }, rows.Select(r => r.readIcon.spriteName));
		m_lobby.goldLabel.text = string.Empty;
		rows[0].OnClickAcceptButton();
		Assert.StartsWith(Config.URL_MESSAGE_ACCEPT + " {\"messageId\":21", server.requests.Last());
		Assert.Equal("100", m_lobby.goldLabel.text);
	}

	[Fact]
	public void RankingRowsShowMedalsColoursTimesAndTheFriendInfo()
	{
		Open();
		RankingObject[] rows = Rows<RankingObject>(m_lobby.rankingGrid);
		// Rows follow localRanking (1, 2, 4), and a long name is cut to seven letters plus dots.
		Assert.Equal(new[] { "Bo", "Ana", "Cyrilli..." }, rows.Select(r => r.name.text));
		Assert.Equal(new[] { "1_gold", "2_silver" }, rows.Take(2).Select(r => r.medal.spriteName));
		Assert.False(rows[2].medal.gameObject.activeSelf);
		Assert.Equal("4", rows[2].rank.text);
		Assert.Equal(new[] { "", "efc_frame_blue", "" }, rows.Select(r => r.bg.spriteName));
		// 3723000 ms is 1 h 2 min 3 s.
		Assert.Equal("[1ee81e]01 : 02 : 03[-]", rows[1].clearTime.text);
		Assert.Equal("ROUND 6", rows[1].clearRound.text);
		Assert.Equal("p31", rows[1].photo.mainTexture.name);
		m_lobby.rankingGrid.SetIndex(1);
		m_lobby.rankingGrid.Refresh();
		Assert.Equal(new[] { "efc_frame_blue", "efc_frame_black" }, rows.Take(2).Select(r => r.bg.spriteName));
		// After SetIndex(1) the first row holds the second friend, Ana, so its info button shows
		// her.
		rows[0].OnClickInfoBtn();
		InfoPopup popup = Find<InfoPopup>().Single();
		Assert.Equal(new[] { "Ana", "Level 12 - best round 6" }, new[] { popup.titleLabel.text, popup.descLabel.text });
	}

	[Fact]
	public void ShopRowsShowTheLookOfTheirCurrency()
	{
		Open();
		ProductObject[] rows = Rows<ProductObject>(m_lobby.productGrid);
		Assert.Equal(new[] { "frame_green", "frame_pink", "frame_pink", "frame_gray" }, rows.Select(r => r.pricePanelBg.spriteName));
		Assert.Equal(new[] { "shop_godstone_small", "shop_friend_small", "shop_friend_small" }, rows.Take(3).Select(r => r.priceTypeIcon.spriteName));
		Assert.False(rows[3].priceTypeIcon.gameObject.activeSelf);
		// The fourth row shows a currency code and amount instead of an icon, in size 20 rather
		// than 28.
		Assert.Equal(new[] { "10", "500", "50", "KRW 1200" }, rows.Select(r => r.priceLabel.text));
		Assert.Equal(new[] { 28, 20 }, new[] { rows[0].priceLabel.fontSize, rows[3].priceLabel.fontSize });
	}

	[Fact]
	public void ShopBuysOnlyThroughThePricePopupAndOnlyWithEnoughCurrency()
	{
		Open();
		ProductObject[] rows = Rows<ProductObject>(m_lobby.productGrid);
		int sent = server.requests.Count;
		// This product costs more than the user holds, so a popup appears and nothing is sent.
		rows[1].OnClickBuyBtn();
		Assert.Equal(new[] { "InfoPopup::Not enough gold." }, Popups());
		ClosePopups();
		// The first product opens a price popup, and the request goes out only when OK is pressed.
		rows[0].OnClickBuyBtn();
		EarthKeeperPopupUI price = Find<EarthKeeperPopupUI>().Single();
		Assert.Equal(new[] { "Buy 1000 gold?", "10" }, new[] { price.descLabel.text, price.iconLabel.text });
		Assert.Equal(sent, server.requests.Count);
		m_lobby.goldLabel.text = string.Empty;
		price.OnClickOk();
		Assert.StartsWith(Config.URL_PRODUCT_BUY + " {\"productId\":1,", server.requests.Last());
		Assert.Equal("100", m_lobby.goldLabel.text);
	}

	[Fact]
	public void AMarketItemOffTheStoresPlatformGoesUnpaid()
	{
		Open();
		m_lobby.stoneLabel.text = string.Empty;
		// No store transaction exists, so transactionId goes out as null and the server refuses it
		// as unpaid; the stone label is not redrawn.
		Rows<ProductObject>(m_lobby.productGrid)[3].OnClickBuyBtn();
		Assert.Contains("\"transactionId\":null", server.requests.Last());
		Assert.Equal(string.Empty, m_lobby.stoneLabel.text);
		Assert.Equal(new[] { "InfoPopup::unpaid" }, Popups());
	}

	[Fact]
	public void GridsScrollHideSpareRowsAndReloadOnRefresh()
	{
		Open();
		MissionObject[] rows = Rows<MissionObject>(m_lobby.missionGrid);
		Assert.Equal(new[] { true, true, true }, rows.Select(r => r.gameObject.activeSelf));
		// Refresh(2) starts the list at the third mission, so one row shows mission 3 and the
		// other two are hidden.
		m_lobby.missionGrid.Refresh(2);
		Assert.Equal(new[] { true, false, false }, rows.Select(r => r.gameObject.activeSelf));
		Assert.Equal(3, ((Mission)rows[0].data).id);

		// Clearing the label first shows that UpdateList redrew the row, which again shows mission
		// 1's 3/5.
		rows[0].progressText.text = string.Empty;
		m_lobby.missionGrid.UpdateList(null, 2, true);
		Assert.Equal("[03f302ff]3[-]/5", rows[0].progressText.text);

		GameObject tactics = new GameObject("Tactics");
		// The grid and its two plain rows are built while inactive and wake together; one datum
		// fills the first row and hides the second.
		tactics.SetActive(false);
		TacticsGrid grid = tactics.AddComponent<TacticsGrid>();
		for (int i = 0; i < 2; i++)
			new GameObject("Row" + i).AddComponent<ListObjectBase>().transform.parent = tactics.transform;
		tactics.SetActive(true);
		List<TacticsObjectData> datas = new List<TacticsObjectData>() { new TacticsObjectData() };
		grid.UpdateList(datas, -1, false);
		ListObjectBase[] tacticRows = grid.GetComponentsInChildren<ListObjectBase>(true);
		Assert.Same(datas[0], tacticRows[0].data);
		Assert.False(tacticRows[1].gameObject.activeSelf);
	}

	[Fact]
	public void EffectSoundsPlayOnlyWhileSfxIsOn()
	{
		Open();
		SoundManager.instance.effectSource.played.Clear();
		// With SFX off the click plays nothing; once SFX is back on, the same click plays
		// btn_main.
		PlayerPrefsManager.SetSFXOn(false);
		Rows<ProductObject>(m_lobby.productGrid)[0].OnClickBuyBtn();
		Assert.Empty(SoundManager.instance.effectSource.played);
		PlayerPrefsManager.SetSFXOn(true);
		Rows<ProductObject>(m_lobby.productGrid)[0].OnClickBuyBtn();
		Assert.Equal(new[] { "btn_main" }, SoundManager.instance.effectSource.played);
	}
}
