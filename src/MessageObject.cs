/*
 * Fills one list row for a mailbox message and handles its accept button. setLoad reads the row's
 * Message data through the messageData cast, then shows the text, a remaining-time string and an
 * icon picked from the reward type. OnClickAcceptButton sends the accept request with
 * Message.AsseptMessage. When the reply reports success, it checks for newly cleared achievements,
 * shows a notice and plays a sound, and for every reply it refreshes the lobby UI.
 */
using UnityEngine;
using System.Collections.Generic;


public class MessageObject : ListObjectBase {
	// UI Component Prop.
	public UISprite readIcon = null;
	public UIButton acceptButton = null;
	public UILabel messageLabel = null;
	public UILabel remainTimeLabel = null;
	
	/// <summary>
	/// Casts the base class's data to Message on each access, so the row must have been given a
	/// Message or every use throws InvalidCastException.
	/// </summary>
	private Message messageData { get{ return (Message)data; } }
	private static JSON.CallbackJSON callback;

	public override void setLoad() {
		messageLabel.text = Util.GetUTF8Encoding(messageData.text);

		// 시간 나누기.
		int day = (int)(messageData.RemainMessageTime() / 1000 / 60 / 60 / 24);
		// RemainMessageTime is treated as milliseconds: the day count divides by 1000, 60, 60 and
		// 24, and the hour count takes what is left after whole days, using long constants so day
		// times 86,400,000 cannot overflow int. E.g. 90,000,000 ms gives day 1 and hour
		// (90,000,000 - 86,400,000) / 3,600,000 = 1; minutes are dropped.
		int hour = (int)((messageData.RemainMessageTime() - day * 60L * 60L * 24L * 1000L) / 1000 / 60 / 60);
		
		// The day text and a space are added only when at least one whole day remains, so 5 hours
		// left shows only the hour text.
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		// Assemble string.
		if (day > 0)
			sb.Append(string.Format(LangPack.Get("DTImeText"), day) + " ");

		sb.Append(string.Format(LangPack.Get("MessageRemainText"), hour));
		remainTimeLabel.text = sb.ToString();

		// Any reward type other than gold, stone, unit and friendPoint falls to the admin icon.
		switch(messageData.rewardType) {
		case TakeType.gold: {
			readIcon.spriteName = "message_icon_gold";
			}break;
		case TakeType.stone: {
			readIcon.spriteName = "message_icon_godstone";
			}break;
		case TakeType.unit: {
			readIcon.spriteName = "message_icon_character";
			}break;
		case TakeType.friendPoint: {
			readIcon.spriteName = "message_icon_friendship";
			}break;
		default:{
			readIcon.spriteName = "message_icon_admin";
			 }break;
		}
	}

	/// <summary>
	/// Raises the click accept button event.
	/// 메시지 받기 버튼 클릭 시.
	/// </summary>
	public void OnClickAcceptButton() {
		SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());

		// The callback runs when the server answers and reads success and status from the JSON
		// result.
		Message.AsseptMessage(messageData.id,
		                      new JSON.CallbackJSON((httpStatus, result) =>
		                      {
			bool isSuccess = result.GetBoolean("success");
			int status = result.GetInt("status");

			// Only on success are cleared missions and achievements checked, the achievement popup
			// shown when at least one is cleared, and the reward sound played.
			if(isSuccess) {
				User.myInfo.GetClearMissions();
			List<Achievement> clearAchievements = User.myInfo.GetClearAchievements();

			// 업적 알림.
			if(clearAchievements.Count > 0) {
				EffectPopup.ShowPopup("achievement", LangPack.Get("AchievementClear"));
			}

			SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.slotmachine_lever.ToString());
			}

			// Runs for failed replies too, so the lobby redraws whatever the outcome.
			LobbyUIManager.Instance.Refresh();
		}));

	}
}
