/*
 * Draws one mission row and claims its reward. setLoad builds the description from two LangPack
 * format strings keyed by the mission type and the take type, reads the player's matching count
 * from User.myInfo, and shows either a completed mark, an accept button or a progress bar.
 * OnClickAcceptButton calls Mission.AsseptReward. On a successful reply it shows a reward popup
 * worded by the take type, checks cleared achievements and plays a sound, then refreshes the
 * lobby.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

public class MissionObject : ListObjectBase {

	// UI Component Prop.
	public UISprite missionIcon = null;
	public UIButton acceptButton = null;
	public GameObject completeIcon = null;
	public UISlider progress = null;
	public UILabel progressText = null;
	public UILabel messageLabel = null;
	
	private Mission mission { get{ return (Mission)data; } }

	public override void setLoad() {
		StringBuilder sb = new StringBuilder();
		// Keys look like Mission_playCount and Take_gold; the first is formatted with the target,
		// the second with the reward amount, and the two are joined without a separator.
		sb.Append(string.Format(LangPack.Get(string.Format("Mission_{0}", mission.type.ToString())), mission.target));
		sb.Append(string.Format(LangPack.Get(string.Format("Take_{0}", mission.takeType.ToString())), mission.takeValue));
		messageLabel.text = sb.ToString();

		int goal = mission.target;
		int myClear = 0;
		string iconName = string.Empty;

		// Each counter case asks userRecord for the daily record when term is 0 and for the
		// cumulative record for any other term.
		switch(mission.type) {
		case Mission.MissionType.playCount: {
				myClear = User.myInfo.userRecord.playCount(mission.term == 0 ? Record.RecordType.daily : Record.RecordType.cumulative);
				iconName = "mission_icon_stage";
			} break;
		case Mission.MissionType.winCount: {
				myClear = User.myInfo.userRecord.winCount(mission.term == 0 ? Record.RecordType.daily : Record.RecordType.cumulative);
				iconName = "mission_icon_stage";
			} break;
		case Mission.MissionType.loseCount: {
				myClear = User.myInfo.userRecord.loseCount(mission.term == 0 ? Record.RecordType.daily : Record.RecordType.cumulative);
				iconName = "mission_icon_stage";
			} break;
		case Mission.MissionType.efcPlayCount: {
				myClear = User.myInfo.userRecord.efcPlayCount(mission.term == 0 ? Record.RecordType.daily : Record.RecordType.cumulative);
				iconName = "mission_icon_efc";
			} break;
		case Mission.MissionType.efcWinCount: {
				myClear = User.myInfo.userRecord.efcWinCount(mission.term == 0 ? Record.RecordType.daily : Record.RecordType.cumulative);
				iconName = "mission_icon_efc";
			} break;
		case Mission.MissionType.efcLoseCount: {
				myClear = User.myInfo.userRecord.efcLoseCount(mission.term == 0 ? Record.RecordType.daily : Record.RecordType.cumulative);
				iconName = "mission_icon_efc";
			} break;
		case Mission.MissionType.captureCount: {
				myClear = User.myInfo.userRecord.captureCount(mission.term == 0 ? Record.RecordType.daily : Record.RecordType.cumulative);
				iconName = "mission_icon_tower";
			} break;
		// buyItemCount and obtainGold set no icon, so iconName stays empty; types not listed also
		// leave myClear at 0.
		case Mission.MissionType.buyItemCount: {
				myClear = User.myInfo.userRecord.buyItemCount(mission.term == 0 ? Record.RecordType.daily : Record.RecordType.cumulative);
			} break;
		case Mission.MissionType.reinfoceCount: {
				myClear = User.myInfo.userRecord.reinforceCount(mission.term == 0 ? Record.RecordType.daily : Record.RecordType.cumulative);
				iconName = "mission_icon_fusion";
			} break;
		case Mission.MissionType.obtainGold: {
				myClear = User.myInfo.userRecord.obtainGold(mission.term == 0 ? Record.RecordType.daily : Record.RecordType.cumulative);
			} break;
		case Mission.MissionType.drawCount: {
				myClear = User.myInfo.userRecord.drawCount(mission.term == 0 ? Record.RecordType.daily : Record.RecordType.cumulative);
				iconName = "mission_icon_recruit";
			} break;
		// This case ignores term and uses the best cleared round instead of a counter.
		case Mission.MissionType.efcRoundClear: {
				myClear = User.myInfo.maximumClearRound;
				iconName = "mission_icon_efc";
			} break;
		}

		missionIcon.spriteName = iconName;
		// NGUI color markup paints the current count green once it is above zero, e.g. 3 of 10
		// shows a green 3 followed by /10.
		progressText.text = string.Format(myClear > 0 ? "[03f302ff]{0}[-]/{1}" : "{0}/{1}", myClear, goal);

		// The states are checked in order: a taken reward shows only the completed mark, a cleared
		// but untaken mission shows the accept button, and otherwise the progress bar shows.
		completeIcon.SetActive(mission.acceptReward);
		if (mission.acceptReward) 
		{
			progress.gameObject.SetActive(false);
			acceptButton.gameObject.SetActive(false);
		}
		else if (mission.clear) 
		{
			progress.gameObject.SetActive(false);
			acceptButton.gameObject.SetActive(true);
		}
		else 
		{
			// Float division gives the fill, e.g. 3 of 10 gives 0.3.
			progress.value = (float)myClear / goal;
			progress.gameObject.SetActive(true);
			acceptButton.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Raises the click accept button event.
	/// 보상 받기 버튼 클릭 시.
	/// </summary>
	public void OnClickAcceptButton() {
		SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());

		Mission.AsseptReward(mission, 
		                     new JSON.CallbackJSON((httpStatus, result) =>
		                      {
			bool isSuccess = result.GetBoolean("success");
			int status = result.GetInt("status");
			// The reward text and sounds follow only a successful reply; the lobby refresh below
			// runs either way.
			if(isSuccess) {
				string rewardDescript = string.Empty;
				switch(mission.takeType) {
				case TakeType.friendPoint:{
					rewardDescript = string.Format(LangPack.Get("PopupDesc_MissionFriendShip"), mission.takeValue);
					}break;
				case TakeType.gold:{
					rewardDescript = string.Format(LangPack.Get("PopupDesc_MissionGold"), mission.takeValue);
					}break;
				// Item and unit rewards treat takeValue as a lookup key and show the looked-up
				// name with the same PopupDesc_MissionUnit text; take types not listed leave the
				// description empty.
				case TakeType.item:{
					rewardDescript = string.Format(LangPack.Get("PopupDesc_MissionUnit"), ItemTable.itemDataList[mission.takeValue].name);
					}break;
				case TakeType.star:{
					rewardDescript = string.Format(LangPack.Get("PopupDesc_MissionStar"), mission.takeValue);
					}break;
				case TakeType.stone:{
					rewardDescript = string.Format(LangPack.Get("PopupDesc_MissionGodStone"), mission.takeValue);
					}break;
				case TakeType.unit:{
					rewardDescript = string.Format(LangPack.Get("PopupDesc_MissionUnit"), UnitTable.GetUnitData(mission.takeValue).name);
					}break;
				}
				InfoPopup.ShowMessagePopup(LangPack.Get("PopupTitle_MissionReward"), rewardDescript, false, false);

				// Cleared achievements are checked after the reward is taken, and one popup is
				// shown no matter how many were cleared.
				List<Achievement> clearAchievements = User.myInfo.GetClearAchievements();
				
				// 업적 알림.
				if(clearAchievements.Count > 0) {
					EffectPopup.ShowPopup("achievement", LangPack.Get("AchievementClear"));
				}
				
				SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.slotmachine_lever.ToString());
			}
			
			LobbyUIManager.Instance.Refresh();
			
		}));
	}
}
