using System;
using System.Collections.Generic;

/// <summary>
/// An inbox message with its reward and the time it has left.
/// </summary>
public class Message : Entity
{
	public string text { get; private set; }
	public TakeType rewardType { get; private set; }
	DateTime m_expireTime;

	public Message(JSONObject data) : base(null)
	{
		Init(data);
	}

	public override void Init(JSONObject data)
	{
		id = data.GetInt("id", -1);
		text = data.GetString("text");
		rewardType = Util.Parse<TakeType>(data.GetString("takeType", "gold"));
		m_expireTime = Timef.time.AddMilliseconds(data.GetInt("remainTime"));
	}

	public override void Update(JSONObject data)
	{
		Init(data);
	}

	// Milliseconds left.
	public long RemainMessageTime()
	{
		return (long)(m_expireTime - Timef.time).TotalMilliseconds;
	}

	/// <summary>
	/// Accepts the message's reward. Success and server failure call back, a failure also warns;
	/// a connection error shows the connection popup only.
	/// </summary>
	public static void AsseptMessage(int messageId, JSON.CallbackJSON callBack)
	{
		List<Dictionary<string, object>> reqEntities = new List<Dictionary<string, object>>();
		reqEntities.Add(Util.CreateEntityReq("user", -1, new object[] { "id", "wealth", "messages", "hasUnit" }));

		JSON.post(Config.URL_MESSAGE_ACCEPT, new Dictionary<string, object>()
			{
				{ "messageId", messageId },
				{ "entities", reqEntities }
			}, (HttpManager.HttpStatus httpStatus, JSONObject data) =>
			{
				if (httpStatus != HttpManager.HttpStatus.Ok)
				{
					ConnectErrorPopup.Show();
					return;
				}
				if (!data.GetBoolean("success"))
				{
					JSONObject error = data.GetJSONObject("error");
					List<JSONObject> errors = data.GetJSONList("error");
					if (error == null && errors != null && errors.Count > 0)
						error = errors[0];
					InfoPopup.ShowWarningPopup(error != null ? error.GetString("message") : string.Empty);
				}
				if (callBack != null) callBack(httpStatus, data);
			});
	}
}

public static class Timef
{
	public static DateTime time { get { return DateTime.Now; } }
}

/// <summary>
/// Tracking events, handed on to the publisher SDK through Manager4Game.
/// </summary>
public static class SendLog
{
	public enum LogType
	{
		track_game_app_start,
		track_game_app_exit,
		track_game_gameplay_mission,
		track_game_offerwall_access,
		track_game_offerwall_credits_get,
		track_game_shop_purchase_init,
		track_game_shop_purchase_end,
		track_game_shop_item_get
	}

	public static void Send(LogType type, string extra = "", int value = -999)
	{
		SA_Singleton<Manager4Game>.Instance.TrackEvent(type.ToString(), extra, value);
	}

	public static void Send(LogType type, int extra)
	{
		Send(type, extra.ToString());
	}
}
