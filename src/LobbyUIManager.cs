/*
 * Runs the lobby screen and the small static services it relies on. LobbyUIManager registers for
 * UI messages in Awake and removes them in OnDestroy. Refresh copies the user's wealth into labels
 * and fills the mission, shop, ranking and inbox grids. UIMessageManager keeps one combined
 * delegate per message id, so senders reach the lobby without holding a reference to it. A
 * StartEFC message marks the event mode entered and then loads its scene.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The lobby screen: wealth labels and the mission, shop, ranking and inbox lists.
/// </summary>
public class LobbyUIManager : MonoBehaviour
{
	public static LobbyUIManager Instance { get; private set; }

	public Camera uiCamera;

	public UILabel starLabel;
	public UILabel goldLabel;
	public UILabel stoneLabel;
	public UILabel friendPointLabel;

	public MissionGrid missionGrid;
	public ProductGrid productGrid;
	public RankingGrid rankingGrid;
	public ListGridBase messageGrid;

	void Awake()
	{
		Instance = this;
		// OnDestroy must remove these same methods, or messages would keep reaching a destroyed
		// lobby.
		UIMessageManager.AddListener(UIMessageID.StartEFC, OnStartEFC);
		UIMessageManager.AddListener(UIMessageID.ShowFriendInfoPopup, OnShowFriendInfoPopup);
	}

	void OnDestroy()
	{
		UIMessageManager.RemoveListener(UIMessageID.StartEFC, OnStartEFC);
		UIMessageManager.RemoveListener(UIMessageID.ShowFriendInfoPopup, OnShowFriendInfoPopup);
		Instance = null;
	}

	public void Refresh()
	{
		Wealth wealth = User.myInfo.wealth;
		starLabel.text = wealth.star.ToString();
		goldLabel.text = wealth.gold.ToString();
		stoneLabel.text = wealth.stone.ToString();
		friendPointLabel.text = wealth.friendPoint.ToString();

		User.myInfo.GetClearMissions();
		missionGrid.UpdateList(User.myInfo.missions, -1, false);
		productGrid.UpdateList(ProductTable.productDataList, -1, false);
		List<User.FriendInfo> ranking = new List<User.FriendInfo>(User.myInfo.friends.Values);
		// Lower localRanking comes first, e.g. ranks 3, 1, 2 list as 1, 2, 3.
		ranking.Sort((x, y) => x.localRanking.CompareTo(y.localRanking));
		rankingGrid.UpdateList(ranking, -1, false);
		// The inbox is copied into a list of the base type and shown from its first message.
		messageGrid.setData(new List<ListDataBase>(User.myInfo.messages), 0);
	}

	void OnStartEFC(object[] args)
	{
		SceneManager.LoadEFCScene();
	}

	void OnShowFriendInfoPopup(object[] args)
	{
		// The sender must pass the FriendInfo as the first argument. The format text receives the
		// level as {0} and maximumClearRound as {1}.
		User.FriendInfo friend = (User.FriendInfo)args[0];
		InfoPopup.ShowMessagePopup(friend.fullname, string.Format(LangPack.Get("PopupDesc_FriendInfo"), friend.level, friend.maximumClearRound));
	}
}

public enum UIMessageID
{
	StartEFC,
	ShowFriendInfoPopup
}

/// <summary>
/// Delivers a UI message to the listeners added for its id.
/// </summary>
public static class UIMessageManager
{
	static Dictionary<UIMessageID, System.Action<object[]>> s_listeners = new Dictionary<UIMessageID, System.Action<object[]>>();

	public static void AddListener(UIMessageID id, System.Action<object[]> listener)
	{
		System.Action<object[]> listeners;
		s_listeners.TryGetValue(id, out listeners);
		// Adding to a missing entry just stores the listener. Adding the same method twice makes
		// it run twice per message.
		s_listeners[id] = listeners + listener;
	}

	public static void RemoveListener(UIMessageID id, System.Action<object[]> listener)
	{
		System.Action<object[]> listeners;
		if (s_listeners.TryGetValue(id, out listeners))
			s_listeners[id] = listeners - listener;
	}

	public static void SendUIMessage(UIMessageID id, params object[] args)
	{
		System.Action<object[]> listeners;
		// A message whose id has no listeners is ignored.
		if (s_listeners.TryGetValue(id, out listeners) && listeners != null)
			listeners(args);
	}
}

/// <summary>
/// Scene loads: the title, and the event mode from the lobby.
/// </summary>
public static class SceneManager
{
	public static bool isProcess { get; private set; }

	public static void LoadLobbySceneToTitle()
	{
		_Load("Title");
	}

	public static void LoadEFCScene()
	{
		// The event mode is marked inited before its scene loads.
		EFC.Enter();
		_Load("EFC");
	}

	static void _Load(string sceneName)
	{
		// isProcess is true only while the LoadLevel call runs.
		isProcess = true;
		Application.LoadLevel(sceneName);
		isProcess = false;
	}
}

/// <summary>
/// The event mode (endless rounds); entering it marks it inited.
/// </summary>
public static class EFC
{
	public static bool isInited { get; private set; }

	public static void Enter()
	{
		isInited = true;
	}

	public static void ResetInited()
	{
		isInited = false;
	}
}
