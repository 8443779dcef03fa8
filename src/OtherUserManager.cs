/*
 * Keeps one shared, reference-counted cache of other users' FriendInfo objects keyed by id, with
 * three views over it: random suggested users, social friends and name-search results. The fetch
 * methods post to the server and, on success, pass the returned list to the matching UpdateXxxs
 * method. That method updates or creates each shared entry and drops ids the server no longer
 * returns. Each drop lowers the shared count, and the entry is removed once the count falls below
 * 1. The random and social lists are not fetched again within one minute of their last successful
 * load.
 */
using System;
using System.Collections.Generic;

public class OtherUserManager
{
	/// <summary>
	/// Shared by all three views, so the same id in two views resolves to the same FriendInfo
	/// object.
	/// </summary>
	private static Dictionary<int, OtherUserData> _otherUserDatas = new Dictionary<int, OtherUserData>();

	public class OtherUserData
	{
		public User.FriendInfo userData;
		/// <summary>
		/// Raised by each GetUserData call and lowered by RemoveUserData; it starts at 0 when an
		/// entry is created.
		/// </summary>
		public int refCount;
	}

	/// <summary>
	/// Returns null when the JSON has no id. Otherwise it updates the cached object in place, or
	/// creates one with a count of 0, and returns the cached instance. It never changes the count.
	/// </summary>
	public static User.FriendInfo UpdateUserData(JSONObject data)
	{
		if (data.Get("id") == null) {
			return null;
		}

		int id = data.GetInt("id");

		if (_otherUserDatas.ContainsKey(id))
		{
			_otherUserDatas[id].userData.Update(data);
		}
		else
		{
			OtherUserData newData = new OtherUserData();
			newData.refCount = 0;
			newData.userData = new User.FriendInfo(data);
			_otherUserDatas.Add(id, newData);
		}

		return _otherUserDatas[id].userData;
	}

	public static User.FriendInfo GetUserData(int id)
	{
		// Returns null for an unknown id or for an entry with no user data, and takes no count in
		// that case.
		if (_otherUserDatas.ContainsKey(id) == false || _otherUserDatas[id].userData == null) { return null; }

		_otherUserDatas[id].refCount += 1;
		return _otherUserDatas[id].userData;
	}

	public static void RemoveUserData(int id)
	{
		if (_otherUserDatas.ContainsKey(id) == false) { return; }

		_otherUserDatas[id].refCount -= 1;
		// For example, a user held by two views has a count of 2. Removing it from one view leaves
		// 1 and keeps the entry; removing it from the other brings the count to 0 and deletes the
		// entry.
		if (_otherUserDatas[id].refCount < 1)
		{
			_otherUserDatas.Remove(id);
		}
	}

	// 랜덤유저
	protected static Dictionary<int, User.FriendInfo> m_randomUsers = new Dictionary<int, User.FriendInfo>();
	private static DateTime randomRefreshTime = new DateTime();
	public static Dictionary<int, User.FriendInfo> randomUsers { get { return m_randomUsers; } }
	public static void UpdateRandomUser(JSONObject data)
	{
		User.FriendInfo userData = UpdateUserData(data);

		// A view takes a counted reference only when the id is new to it or when it holds a
		// different object. If the same object is already present, it is updated in place and not
		// counted again.
		if (!m_randomUsers.ContainsKey(userData.id))
		{
			m_randomUsers.Add(userData.id, GetUserData(userData.id));
		}
		else if (m_randomUsers[userData.id] != userData)
		{
			m_randomUsers[userData.id] = GetUserData(userData.id);
		}
	}
	public static void UpdateRandomUsers(List<JSONObject> datas)
	{
		// Starts from every id the view currently holds and strikes out each one returned, so the
		// ids left over are users missing from the new server list.
		List<int> removeKeys = new List<int>(m_randomUsers.Keys);
		
		foreach (JSONObject data in datas)
		{
			// Entries without an id are skipped, so they cannot keep an old user in the view.
			if (data.Get("id") == null) { continue; }

			int id = data.GetInt("id");
			removeKeys.Remove(id);

			if (data != null)
			{
				UpdateRandomUser(data);
			}
		}

		// Each stale id is removed from the view and releases one shared reference.
		foreach (int removeKey in removeKeys)
		{
			m_randomUsers.Remove(removeKey);
			RemoveUserData(removeKey);
		}
	}

	// Facebook 친구
	protected static Dictionary<int, User.FriendInfo> m_facebookFriends = new Dictionary<int, User.FriendInfo>();
	private static DateTime facebookFriendRefreshTime = new DateTime();
	public static Dictionary<int, User.FriendInfo> facebookFriends { get { return m_facebookFriends; } }
	public static void UpdateFacebookFriend(JSONObject data)
	{
		User.FriendInfo userData = UpdateUserData(data);

		if (!m_facebookFriends.ContainsKey(userData.id))
		{
			m_facebookFriends.Add(userData.id, GetUserData(userData.id));
		}
		else if (m_facebookFriends[userData.id] != userData)
		{
			m_facebookFriends[userData.id] = GetUserData(userData.id);
		}
	}
	public static void UpdateFacebookFriends(List<JSONObject> datas)
	{
		List<int> removeKeys = new List<int>(m_facebookFriends.Keys);

		foreach (JSONObject data in datas)
		{
			if (data.Get("id") == null) { continue; }

			int id = data.GetInt("id");
			removeKeys.Remove(id);

			if (data != null)
			{
				UpdateFacebookFriend(data);
			}
		}

		foreach (int removeKey in removeKeys)
		{
			m_facebookFriends.Remove(removeKey);
			RemoveUserData(removeKey);
		}
	}

	// 이름으로 찾기
	protected static Dictionary<int, User.FriendInfo> m_findUsers = new Dictionary<int, User.FriendInfo>();
	public static Dictionary<int, User.FriendInfo> findUsers { get { return m_findUsers; } }
	public static void UpdateFindUser(JSONObject data)
	{
		User.FriendInfo userData = UpdateUserData(data);

		if (!m_findUsers.ContainsKey(userData.id))
		{
			m_findUsers.Add(userData.id, GetUserData(userData.id));
		}
		else if (m_findUsers[userData.id] != userData)
		{
			m_findUsers[userData.id] = GetUserData(userData.id);
		}
	}
	public static void UpdateFindUsers(List<JSONObject> datas)
	{
		List<int> removeKeys = new List<int>(m_findUsers.Keys);

		foreach (JSONObject data in datas)
		{
			if (data.Get("id") == null) { continue; }

			int id = data.GetInt("id");
			removeKeys.Remove(id);

			if (data != null)
			{
				UpdateFindUser(data);
			}
		}

		foreach (int removeKey in removeKeys)
		{
			m_findUsers.Remove(removeKey);
			RemoveUserData(removeKey);
		}
	}

	public static void GetRandomUser(Action callBack)
	{
		if (m_randomUsers.Count >= 1)
		{
			// 1분 이내 갱신한 리스트는 서버에 요청하지 않음
			DateTime now = Timef.time;
			// Ticks are divided by 10000 to get milliseconds. If the cached list was refreshed
			// 60000 ms or less ago, the callback runs without a request. An empty view always
			// triggers a request.
			if ((now.Ticks / 10000 - randomRefreshTime.Ticks / 10000) <= 60 * 1000)
			{
				if (callBack != null) { callBack(); }
				return;
			}
		}

		// 랜덤 유저
		List<Dictionary<string, object>> reqEntities = new List<Dictionary<string, object>>();
		// Also asks for the user's id and all of their friendRequests entities.
		reqEntities.Add(Util.CreateEntityReq("user", -1, new object[] { "id", Util.CreateEntityReq("friendRequests", -1, new object[] { "*" }) }));

		JSON.post(Config.URL_FRIEND_SUGGEST, new Dictionary<string, object>{
			{ "entities", reqEntities }
		}, new JSON.CallbackJSON((HttpManager.HttpStatus httpStatus, JSONObject data) =>
			{
				if (httpStatus == HttpManager.HttpStatus.Ok)
				{
					bool success = data.GetBoolean("success");
					int status = data.GetInt("status");

					if (success)
					{
						// The time is recorded only on a successful response, so a failed request
						// does not start the one-minute window.
						randomRefreshTime = Timef.time;

						if (data.Get("users") != null)
						{
							UpdateRandomUsers(data.GetJSONList("users"));
						}

						if (callBack != null) { callBack(); }
					}
					else
					{
						// When success is false, the warning is shown and the callback is not
						// invoked.
						string error = string.Empty;
						if (data.GetJSONObject("error") != null)
						{
							error = data.GetJSONObject("error").GetString("message");
						}
						else if (data.GetJSONList("error") != null)
						{
							List<JSONObject> errors = data.GetJSONList("error");
							if (errors.Count > 0)
							{
								error = errors[0].GetString("message");
							}
						}

						InfoPopup.ShowWarningPopup(error);
					}
				}
				else
				{
					// With nothing cached, a network failure offers a retry, which reruns this
					// whole method, or a confirm, which just calls back. With users cached, the
					// callback runs on the old list.
					if (m_randomUsers.Count < 1)
					{
						ConnectErrorPopup.ShowRetryPopup(() => {
							// 리트라이
							GetRandomUser(callBack);
						}, () => {
							// 확인
							if (callBack != null) { callBack(); }
						});
					}
					else
					{
						if (callBack != null) { callBack(); }
					}
				}
			}));
	}

	public static void GetFacebookFriendUser(List<string> fbIds, Action callBack)
	{
		if (m_facebookFriends.Count >= 1)
		{
			// 1분 이내 갱신한 리스트는 서버에 요청하지 않음
			DateTime now = Timef.time;
			if ((now.Ticks / 10000 - facebookFriendRefreshTime.Ticks / 10000) <= 60 * 1000)
			{
				if (callBack != null) { callBack(); }
				return;
			}
		}

		// Sends the given ids as an array; on success, the returned users replace the social view.
		JSON.post(Config.URL_FRIEND_SOCIAL, new Dictionary<string, object>{
			{ "userType", "vk" },
			{ "friends", fbIds.ToArray() },
		}, new JSON.CallbackJSON((HttpManager.HttpStatus httpStatus, JSONObject data) =>
			{
				if (httpStatus == HttpManager.HttpStatus.Ok)
				{
					bool success = data.GetBoolean("success");
					int status = data.GetInt("status");

					if (success)
					{
						facebookFriendRefreshTime = Timef.time;

						if (data.Get("users") != null)
						{
							UpdateFacebookFriends(data.GetJSONList("users"));
						}

						if (callBack != null) { callBack(); }
					}
					else
					{
						string error = string.Empty;
						if (data.GetJSONObject("error") != null)
						{
							error = data.GetJSONObject("error").GetString("message");
						}
						else if (data.GetJSONList("error") != null)
						{
							List<JSONObject> errors = data.GetJSONList("error");
							if (errors.Count > 0)
							{
								error = errors[0].GetString("message");
							}
						}

						InfoPopup.ShowWarningPopup(error);
					}
				}
				else
				{
					if (m_facebookFriends.Count < 1)
					{
						ConnectErrorPopup.ShowRetryPopup(() => {
							// 리트라이
							GetFacebookFriendUser(fbIds, callBack);
						}, () => {
							// 확인
							if (callBack != null) { callBack(); }
						});
					}
					else
					{
						if (callBack != null) { callBack(); }
					}
				}
			}));
	}

	/// <summary>
	/// Always sends a request, since there is no cache window. On network failure the retry popup
	/// is shown even if earlier results are cached.
	/// </summary>
	public static void GetSearchUser(string nickName, Action callBack)
	{
		JSON.post(Config.URL_FRIEND_FIND, new Dictionary<string, object>{
			{ "name", nickName }
		}, new JSON.CallbackJSON((HttpManager.HttpStatus httpStatus, JSONObject data) =>
			{
				if (httpStatus == HttpManager.HttpStatus.Ok)
				{
					bool success = data.GetBoolean("success");
					int status = data.GetInt("status");

					if (success)
					{
						if (data.Get("users") != null)
						{
							UpdateFindUsers(data.GetJSONList("users"));
						}

						if (callBack != null) { callBack(); }
					}
					else
					{
						string error = string.Empty;
						if (data.GetJSONObject("error") != null)
						{
							error = data.GetJSONObject("error").GetString("message");
						}
						else if (data.GetJSONList("error") != null)
						{
							List<JSONObject> errors = data.GetJSONList("error");
							if (errors.Count > 0)
							{
								error = errors[0].GetString("message");
							}
						}

						InfoPopup.ShowWarningPopup(error);
					}
				}
				else
				{
					ConnectErrorPopup.ShowRetryPopup(() => {
						// 리트라이
						GetSearchUser(nickName, callBack);
					}, () => {
						// 확인
						if (callBack != null) { callBack(); }
					});
				}
			}));
	}
}
