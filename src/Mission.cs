/*
 * Holds one mission's definition and state, loaded from server JSON, and sends the request that
 * accepts its reward. Init loads every field and fills in defaults; Update changes only the keys
 * present in the data. The integer fields are kept in CSecureVar wrappers behind typed properties,
 * and the booleans are stored as 1 or 0. The clear flag is set only on the client: Init always
 * resets it, and Update resets it only when the id or lastUpdated changes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using SGuard;

public class Mission : Entity
{
	public enum MissionType
	{
		playCount = 0,
		winCount,
		loseCount,
		efcPlayCount,
		efcWinCount,
		efcLoseCount,
		captureCount,
		reinfoceCount,
		obtainGold,
		buyItemCount,
		drawCount,
		efcRoundClear
	}

	/// <summary>
	/// Stores the enum as its int value, and the type property casts it in both directions.
	/// </summary>
	protected CSecureVar<int>	se_type = new CSecureVar<int>();
	public MissionType type {
		get { return (MissionType)se_type.Get(); }
		protected set { se_type.Set((int)value); }
	}

	public TakeType takeType;
	public int takeValue;

	protected CSecureVar<int>	se_term = new CSecureVar<int>();
	public int term {
		get { return se_term.Get(); }
		protected set { se_term.Set(value); }
	}

	protected CSecureVar<int>	se_target = new CSecureVar<int>();
	public int target {
		get { return se_target.Get(); }
		protected set { se_target.Set(value); }
	}

	protected CSecureVar<int>	se_acceptReward = new CSecureVar<int>();
	public bool acceptReward {
		// Only a stored value of exactly 1 reads as true.
		get { return se_acceptReward.Get() == 1; }
		protected set { se_acceptReward.Set((value ? 1 : 0)); }
	}

	protected CSecureVar<int>	se_clear = new CSecureVar<int>();
	public bool clear {
		get { return se_clear.Get() == 1; }
		set { se_clear.Set((value ? 1 : 0)); }
	}

	public DateTime lastUpdated;


	/// <summary>
	/// Without data, every field keeps its default until Init is called.
	/// </summary>
	public Mission(JSONObject data = null) : base(null)
	{
		if (data != null)
		{
			Init(data);
		}
	}

	public override void Init(JSONObject data)
	{
		id = data.GetInt("id", -1);
		// Missing keys fall back to defaults: id -1, type playCount, term and target 0, takeType
		// gold, takeValue 0.
		type = Util.Parse<MissionType>(data.GetString("type", "playCount"));
		term = data.GetInt("term", 0);
		target = data.GetInt("target", 0);

		takeType = Util.Parse<TakeType>(data.GetString("takeType", "gold"));
		takeValue = data.GetInt("takeValue", 0);

		acceptReward = data.GetBoolean("acceptReward", false);

		// The value must be a yyyyMMddHHmmss string parsed with the invariant culture. When the
		// key is missing, the current Timef.time is formatted and parsed back, so whole seconds
		// are the finest unit kept.
		lastUpdated = DateTime.ParseExact(data.GetString("lastUpdated", Timef.time.ToString("yyyyMMddHHmmss")), "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);

		clear = false;
	}

	public override void Update(JSONObject data)
	{
		// These snapshots let the clear reset below detect a different mission or a refreshed one.
		DateTime prevTime = lastUpdated;
		int preId = id;

		if (data.Get("id") != null)	{
			id = data.GetInt("id");
		}
		if (data.Get("type") != null) {
			type = Util.Parse<MissionType>(data.GetString("type", "playCount"));
		}
		if (data.Get("term") != null) {
			term = data.GetInt("term");
		}
		if (data.Get("target") != null) {
			target = data.GetInt("target");
		}
		if (data.Get("takeType") != null) {
			takeType = Util.Parse<TakeType>(data.GetString("takeType"));
		}
		if (data.Get("takeValue") != null) {
			takeValue = data.GetInt("takeValue");
		}
		if (data.Get("acceptReward") != null) {
			acceptReward = data.GetBoolean("acceptReward");
		}
		if (data.Get("lastUpdated") != null) {
			lastUpdated = DateTime.ParseExact(data.GetString("lastUpdated", Timef.time.ToString("yyyyMMddHHmmss")), "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
		}

		// If an update carries the same id and lastUpdated, a local clear of true stays as it is.
		if (prevTime != lastUpdated || preId != id) {
			clear = false;
		}
	}


	/// <summary>
	/// Posts the mission id and asks the server to return the user's id, wealth, hasMissions and
	/// hasUnit. On success it logs type_target, refreshes the clear missions and calls back. If
	/// success is false it shows a warning and still calls back. On a non-Ok HTTP status it shows a
	/// connection error, and the callback is not called.
	/// </summary>
	public static void AsseptReward(Mission mission, JSON.CallbackJSON callBack = null)
	{
		List<Dictionary<string, object>> reqEntities = new List<Dictionary<string, object>>();
		reqEntities.Add(Util.CreateEntityReq("user", -1, new object[] { "id", "wealth", "hasMissions", "hasUnit" }));

		JSON.post(Config.URL_MISSION_ACCEPT, new Dictionary<string, object>()
			{
				{ "missionId", mission.id },
				{ "entities", reqEntities }
			}, new JSON.CallbackJSON(
				(HttpManager.HttpStatus httpStatus, JSONObject data) =>
				{
					if (httpStatus == HttpManager.HttpStatus.Ok)
					{
						bool success = data.GetBoolean("success");

						int status = data.GetInt("status");
						if (success) {

							SendLog.Send(SendLog.LogType.track_game_gameplay_mission, string.Format("{0}_{1}", mission.type.ToString(), mission.target));

                            if (User.myInfo != null) {
								User.myInfo.GetClearMissions();
							}
							if (callBack != null) callBack(httpStatus, data);
						}
						else {
							// The error may be a single object or a list, and only the first
							// message in a list is shown. If neither form is present, an empty
							// warning is shown.
							string error = string.Empty;
							if (data.GetJSONObject("error") != null) {
								error = data.GetJSONObject("error").GetString("message");
							}
							else if (data.GetJSONList("error") != null) {
								List<JSONObject> errors = data.GetJSONList("error");
								if (errors.Count > 0) {
									error = errors[0].GetString("message");
								}
							}

							InfoPopup.ShowWarningPopup(error);

							if (callBack != null) callBack(httpStatus, data);
						}
					}
					else 
					{
						ConnectErrorPopup.Show();
					}
				}));
	}
}
