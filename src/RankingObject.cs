/*
 * Draws one friend ranking row and opens the friend's info. setLoad does nothing when friendInfo
 * is null. Otherwise it shows a medal for the top places or else the rank number, alternates the
 * background by row index, and fills in name, level, photo, best round and best clear time, the
 * last formatted by ConvertMillisecondToTime. OnClickInfoBtn sends the friend to a UI message
 * handler.
 */
using UnityEngine;

public class RankingObject :  ListObjectBase {
	
	// UI Component Prop.
	public UILabel rank = null;
	public UISprite medal = null;
	public UITexture photo = null;
	public UILabel name = null;
	public UILabel lv = null;
	public UIButton viewButton = null;
	public UILabel clearRound = null;
	public UILabel clearTime = null;
	public UISprite bg = null;
	private RankingData rankingData { get{ return (RankingData)data; } }
	/// <summary>
	/// Last background chosen; the sprite is set only when the row's parity differs from it, so
	/// reloads with the same parity skip the change.
	/// </summary>
	private bool isBlackBG = true;

	public override void setLoad() {
		if (rankingData.friendInfo != null) {
			//순위별 형식
			if (rankingData.friendInfo.localRanking < 4) {
				medal.gameObject.SetActive(true);
				rank.gameObject.SetActive(false);
				// Ranks 1 and 2 get gold and silver; any other rank below 4 gets bronze.
				medal.spriteName = rankingData.friendInfo.localRanking == 1 ? "1_gold" : rankingData.friendInfo.localRanking == 2 ? "2_silver" : "3_bronze";
			}
			else {
				medal.gameObject.SetActive(false);
				rank.gameObject.SetActive(true);
				rank.text = string.Format("{0}", rankingData.friendInfo.localRanking);
			}
			
			// Even indices use the black frame and odd ones the blue frame.
			bool isBlack = (index % 2) == 0;
			if(isBlackBG != isBlack)
			{
				bg.spriteName = isBlack ? "efc_frame_black" : "efc_frame_blue";
				isBlackBG = isBlack;
			}
			
			Util.ClampContentForNGUILabel(name, rankingData.friendInfo.fullname, "...");
			// The level label may be unset, so the level is skipped when it is null.
			if (lv != null) {
				lv.text = string.Format("{0}", rankingData.friendInfo.level);
			}
			
			ImageLoader.DisplayImage(photo, rankingData.friendInfo.GetImgURL(0));
			
			// The format puts the upper-cased ClearRound label before the round number.
			clearRound.text = string.Format("{1} {0}", rankingData.friendInfo.maximumClearRound, LangPack.Get("Player_ClearRound").ToUpper());
			clearTime.text = string.Format("[1ee81e]{0}[-]", ConvertMillisecondToTime(rankingData.friendInfo.maximumClearTime));
		}
	}

	/// <summary>
	/// E.g. 3,723,000 ms gives "01 : 02 : 03". Hours are not capped at 24.
	/// </summary>
	public string ConvertMillisecondToTime(long time) {
		// Milliseconds become whole seconds first; hours, minutes and the remaining seconds are
		// then taken off in turn by subtraction.
		long second = Mathf.FloorToInt(time / 1000f);
		int hour = Mathf.FloorToInt(second / 60 / 60);
		int minutes = Mathf.FloorToInt((second - hour * 60 * 60) / 60);
		int remainSec = (int)(second - hour * 60 * 60 - minutes * 60);

		return string.Format("{0:d2} : {1:d2} : {2:d2}", hour, minutes, remainSec);
	}

	/// <summary>
	/// Raises the click info button event.
	/// 친구 정보 보기 버튼 클릭 시.
	/// </summary>
	public void OnClickInfoBtn() {
		
		if( rankingData != null) {
			UIMessageManager.SendUIMessage(UIMessageID.ShowFriendInfoPopup, rankingData.friendInfo);
		}
	}
}
