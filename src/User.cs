/*
 * Builds the signed-in player's state from server JSON: Init creates empty parts, then Update
 * merges whatever the data holds. Mission, achievement, message and friend lists are rebuilt in
 * the order sent, reusing objects whose id is already held. Stage decides which stages are locked
 * against User.myInfo. The clear checks compare Record's daily or cumulative counts with each
 * mission's target.
 */
using System.Collections.Generic;

/// <summary>
/// The signed-in player as the server sends the "user" entity.
/// </summary>
public class User : Entity
{
	public static User myInfo;

	/// <summary>
	/// Another player: ranking, map position and picture.
	/// </summary>
	public class FriendInfo : Entity
	{
		public Stage stage { get; private set; }
		public int localRanking { get; private set; }
		public string fullname { get; private set; }
		public int level { get; private set; }
		public int maximumClearRound { get; private set; }
		public long maximumClearTime { get; private set; }
		string m_picture;

		public FriendInfo(JSONObject data) : base(null)
		{
			Init(data);
		}

		public override void Init(JSONObject data)
		{
			stage = new Stage();
			Update(data);
		}

		public override void Update(JSONObject data)
		{
			id = data.GetInt("id", id);
			localRanking = data.GetInt("localRanking", localRanking);
			fullname = data.GetString("fullname", fullname);
			level = data.GetInt("level", level);
			maximumClearRound = data.GetInt("maximumClearRound", maximumClearRound);
			// Goes through GetInt and is widened to long; the current value, cast to int, serves
			// as the default, as with the other reads.
			maximumClearTime = data.GetInt("maximumClearTime", (int)maximumClearTime);
			m_picture = data.GetString("picture", m_picture);
			if (data.GetJSONObject("stage") != null)
				stage.Update(data.GetJSONObject("stage"));
		}

		public string GetImgURL(int size)
		{
			return m_picture;
		}
	}

	public Stage stage { get; private set; }
	public Wealth wealth { get; private set; }
	public Record userRecord { get; private set; }
	public List<Mission> missions { get; private set; }
	public List<Achievement> achievements { get; private set; }
	public List<Message> messages { get; private set; }
	public Dictionary<int, FriendInfo> friends { get; private set; }
	public int maximumClearRound { get; private set; }
	public string fullname { get; private set; }
	public string picture { get; private set; }

	public User(JSONObject data) : base(null)
	{
		Init(data);
	}

	public override void Init(JSONObject data)
	{
		stage = new Stage();
		// A missing stage or wealth object is replaced by an empty JSON object, so both exist
		// before Update runs. Stage.Init also copies clearStageId into prevClearStageId here,
		// which later Updates don't do.
		stage.Init(data.GetJSONObject("stage") ?? new JSONObject("{}"));
		wealth = new Wealth(data.GetJSONObject("wealth") ?? new JSONObject("{}"));
		userRecord = new Record();
		missions = new List<Mission>();
		achievements = new List<Achievement>();
		messages = new List<Message>();
		friends = new Dictionary<int, FriendInfo>();
		Update(data);
	}

	public override void Update(JSONObject data)
	{
		id = data.GetInt("id", id);
		maximumClearRound = data.GetInt("maximumClearRound", maximumClearRound);
		fullname = data.GetString("fullname", fullname);
		picture = data.GetString("picture", picture);
		if (data.GetJSONObject("stage") != null)
			stage.Update(data.GetJSONObject("stage"));
		if (data.GetJSONObject("wealth") != null)
			wealth.Update(data.GetJSONObject("wealth"));
		if (data.GetJSONObject("userRecord") != null)
			userRecord.Update(data.GetJSONObject("userRecord"));
		// Each list is replaced only when its key is present; a present but empty list empties it.
		if (data.GetJSONList("hasMissions") != null)
			missions = _UpdateById(missions, data.GetJSONList("hasMissions"), json => new Mission(json));
		if (data.GetJSONList("hasAchievements") != null)
			achievements = _UpdateById(achievements, data.GetJSONList("hasAchievements"), json => new Achievement(json));
		if (data.GetJSONList("messages") != null)
			messages = _UpdateById(messages, data.GetJSONList("messages"), json => new Message(json));
		if (data.GetJSONList("friends") != null)
		{
			// The friend map is rebuilt from the sent list, keyed by id: friends not sent are
			// dropped, and a repeated id keeps the later entry.
			Dictionary<int, FriendInfo> updated = new Dictionary<int, FriendInfo>();
			foreach (FriendInfo friend in _UpdateById(new List<FriendInfo>(friends.Values), data.GetJSONList("friends"), json => new FriendInfo(json)))
				updated[friend.id] = friend;
			friends = updated;
		}
	}

	// The list as sent, keeping the objects whose id was already held.
	static List<T> _UpdateById<T>(List<T> current, List<JSONObject> datas, System.Func<JSONObject, T> create) where T : Entity
	{
		List<T> updated = new List<T>();
		foreach (JSONObject data in datas)
		{
			// An entry without id searches for -1. Example: held [A id 3, B id 5] and sent [{id
			// 7}, {id 3}] give [new 7, A updated]; B is dropped, and A stays the same object as
			// before.
			T entity = current.Find(e => e.id == data.GetInt("id", -1));
			if (entity != null)
				entity.Update(data);
			else
				entity = create(data);
			updated.Add(entity);
		}
		return updated;
	}

	/// <summary>
	/// Marks as clear each mission not yet clear or rewarded whose count reached its target, and
	/// returns the newly clear ones.
	/// </summary>
	public List<Mission> GetClearMissions()
	{
		return _GetClear(missions);
	}

	public List<Achievement> GetClearAchievements()
	{
		return _GetClear(achievements);
	}

	List<T> _GetClear<T>(List<T> list) where T : Mission
	{
		List<T> clears = new List<T>();
		foreach (T mission in list)
		{
			// A mission already clear or rewarded is skipped, and setting clear below marks the
			// shared object, so each mission is returned by at most one call. Example: with target
			// 5, a count of 5 is returned, while a count of 4 is left for a later call.
			if (mission.clear || mission.acceptReward || _GetCount(mission) < mission.target)
				continue;
			mission.clear = true;
			clears.Add(mission);
		}
		return clears;
	}

	// The count MissionObject shows for the mission.
	int _GetCount(Mission mission)
	{
		// efcRoundClear is compared with maximumClearRound. reinfoceCount reads the record key
		// reinforceCount, and every other type reads the key equal to its enum name. Term 0 reads
		// the daily count and any other term the cumulative one; a key Record doesn't hold counts
		// as 0.
		if (mission.type == Mission.MissionType.efcRoundClear)
			return maximumClearRound;
		string key = mission.type == Mission.MissionType.reinfoceCount ? "reinforceCount" : mission.type.ToString();
		return userRecord.GetCount(key, mission.term == 0 ? Record.RecordType.daily : Record.RecordType.cumulative);
	}
}

/// <summary>
/// Stage progress. prevClearStageId stays behind a newer clear until the map has shown it.
/// </summary>
public class Stage : Entity
{
	public int clearStageId { get; private set; }
	public int currentStageId { get; set; }
	public int prevClearStageId { get; set; }

	public Stage() : base(null)
	{
		currentStageId = 1;
	}

	public override void Init(JSONObject data)
	{
		Update(data);
		// Only Init and outside callers set prevClearStageId; Update leaves it, so it can trail
		// clearStageId after a newer clear.
		prevClearStageId = clearStageId;
	}

	public override void Update(JSONObject data)
	{
		clearStageId = data.GetInt("clearStageId", clearStageId);
		// Without currentStageId in the data, the current stage becomes the one after the cleared
		// stage: clearStageId 4 gives 5, replacing any value set before.
		currentStageId = data.GetInt("currentStageId", clearStageId + 1);
	}

	public static bool isLock(int stageId)
	{
		// A stage is open up to one past the last clear: with clearStageId 4, stages 1 to 5 are
		// open and 6 on are locked. Reads User.myInfo, which must be set first.
		return stageId > User.myInfo.stage.clearStageId + 1;
	}
}

/// <summary>
/// Play records; each key holds {"daily":n,"cumulative":m}.
/// </summary>
public class Record : Entity
{
	public enum RecordType
	{
		daily,
		cumulative
	}

	/// <summary>
	/// Each value holds {daily, cumulative}, indexed by RecordType: daily 0, cumulative 1.
	/// </summary>
	Dictionary<string, int[]> m_counts = new Dictionary<string, int[]>();

	public Record() : base(null)
	{
	}

	public override void Init(JSONObject data)
	{
		m_counts.Clear();
		Update(data);
	}

	public override void Update(JSONObject data)
	{
		// Only these eleven keys are read, and a key missing from the data keeps its last counts;
		// Init clears them first.
		foreach (string key in new string[] { "playCount", "winCount", "loseCount", "efcPlayCount", "efcWinCount", "efcLoseCount", "captureCount", "buyItemCount", "reinforceCount", "obtainGold", "drawCount" })
		{
			JSONObject count = data.GetJSONObject(key);
			if (count != null)
				m_counts[key] = new int[] { count.GetInt("daily"), count.GetInt("cumulative") };
		}
	}

	public int GetCount(string key, RecordType type)
	{
		int[] count;
		return m_counts.TryGetValue(key, out count) ? count[(int)type] : 0;
	}

	public int playCount(RecordType type) { return GetCount("playCount", type); }
	public int winCount(RecordType type) { return GetCount("winCount", type); }
	public int loseCount(RecordType type) { return GetCount("loseCount", type); }
	public int efcPlayCount(RecordType type) { return GetCount("efcPlayCount", type); }
	public int efcWinCount(RecordType type) { return GetCount("efcWinCount", type); }
	public int efcLoseCount(RecordType type) { return GetCount("efcLoseCount", type); }
	public int captureCount(RecordType type) { return GetCount("captureCount", type); }
	public int buyItemCount(RecordType type) { return GetCount("buyItemCount", type); }
	public int reinforceCount(RecordType type) { return GetCount("reinforceCount", type); }
	public int obtainGold(RecordType type) { return GetCount("obtainGold", type); }
	public int drawCount(RecordType type) { return GetCount("drawCount", type); }
}

public class Achievement : Mission
{
	public Achievement(JSONObject data = null) : base(data)
	{
	}
}
