/*
 * Draws a shop product row and runs its purchase. setLoad styles the price area by the product's
 * price type; market products show the store's own currency and price when the bundle is known.
 * OnClickBuyBtn takes one of two paths. Market products go through Manager4Game.BuyBundle and then
 * report the transaction with Wealth.BuyProduct. Other products check the player's balance, ask
 * for confirmation with a price popup and then call Wealth.BuyProduct. Both paths show cleared
 * achievement and mission notices on success and the server's error message on failure.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProductObject : ListObjectBase {
	
	// UI Component Prop.
	public UISprite productIcon = null;
	public AlignTools priceAlign = null;
	public UISprite priceTypeIcon = null;
	public UILabel priceLabel = null;
	public UISprite pricePanelBg = null;
	private ProductData productData { get{ return (ProductData)data; } }
	private static JSON.CallbackJSON callback;

	public override void setLoad() {
		// 가격 형식 정리
		priceLabel.text = string.Format("{0}", productData.price);
		priceLabel.width = 60;
		priceTypeIcon.gameObject.SetActive(true);
		switch(productData.priceType) {
		case Wealth.WealthType.stone: {
				pricePanelBg.spriteName = "frame_green";
				priceTypeIcon.spriteName = "shop_godstone_small";
				priceLabel.fontSize = 28;
				break;
				}
			// Gold uses the same pink frame and friend icon as friendPoint.
			case Wealth.WealthType.gold: {
				pricePanelBg.spriteName = "frame_pink";
				priceTypeIcon.spriteName = "shop_friend_small";
				priceLabel.fontSize = 28;
				break;
				}
			case Wealth.WealthType.friendPoint: {
				pricePanelBg.spriteName = "frame_pink";
				priceTypeIcon.spriteName = "shop_friend_small";
				priceLabel.fontSize = 28;
				break;
				}
			case Wealth.WealthType.market: {
				pricePanelBg.spriteName = "frame_gray";
				priceTypeIcon.gameObject.SetActive(false);

				// productData.data is the bundle key. When the store list has it, its currency and
				// price replace the stored price; otherwise KRW and the stored price are shown.
				if(SA_Singleton<Manager4Game>.Instance.bundleList.ContainsKey(productData.data))
					priceLabel.text = string.Format("{0} {1}", SA_Singleton<Manager4Game>.Instance.bundleList[productData.data].currency, SA_Singleton<Manager4Game>.Instance.bundleList[productData.data].price);
				else
					priceLabel.text = string.Format("{0} {1}", "KRW", productData.price);
				priceLabel.width = 80;
				priceLabel.fontSize = 20;
					break;
				}
		}
		// The icon is resized and SetAllign is called only after the switch, once icon and label
		// have their final sprite, size and text.
		priceTypeIcon.MakePixelPerfect();
		productIcon.spriteName = productData.imgName;
		priceAlign.SetAllign();
	}

	/// <summary>
	/// Raises the click buy button event.
	/// 구입 버튼 클릭 시.
	/// </summary>
	public void OnClickBuyBtn() {
		// Market products skip the balance check and go through the store purchase first.
		if(productData.priceType == Wealth.WealthType.market) {
			SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());
			SendLog.Send(SendLog.LogType.track_game_offerwall_access);
			SA_Singleton<Manager4Game>.Instance.BuyBundle(productData.data, delegate(bool buySuccess, Manager4Game.TransactionInfo transaction) {
				if(buySuccess) {
					// The transaction is sent to the server with Wealth.BuyProduct only after the
					// store reports success; a failed store purchase ends here with no message.
					Wealth.BuyProduct(productData.id, transaction, false, (httpStatus, result) => {
						// Replies with any other HTTP status produce no popup.
						if(httpStatus == HttpManager.HttpStatus.Ok) {
							bool isSuccess = result.GetBoolean("success");
							int status = result.GetInt("status");
							
							
							
							if(isSuccess) {
								SendLog.Send(SendLog.LogType.track_game_offerwall_credits_get, transaction.credits);
								SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.slotmachine_lever.ToString());
								// The notices and the lobby refresh need the lobby UI; if
								// LobbyUIManager.Instance is null, only the log and the sound
								// happen.
								if(LobbyUIManager.Instance != null)
								{

									List<Achievement> clearAchievements = User.myInfo.GetClearAchievements();
									List<Mission> clearMissions = User.myInfo.GetClearMissions();
									
									// 업적 알림.
									if(clearAchievements.Count > 0)
									{
										EffectPopup.ShowPopup("achievement", LangPack.Get("AchievementClear"));
									}
									
									if(clearMissions.Count > 0)
									{
										EffectPopup.ShowPopup("mission_complete", LangPack.Get("MissionClear"));
									}
									LobbyUIManager.Instance.Refresh();
								}
							}
							else
							{
								// The error may come as one object or as a list. The message is
								// taken from the object, else from the first list entry, and stays
								// empty if neither exists.
								string message = string.Empty;
								if(result.GetJSONObject("error") != null)
								{
									message = result.GetJSONObject("error").GetString("message");
								}
								else if(result.GetJSONList("error") != null)
								{
									List<JSONObject> errors = result.GetJSONList("error");
									if(errors.Count > 0) {
										message = errors[0].GetString("message");
									}
								}
								InfoPopup.ShowWarningPopup(message, true);
							}
						}
					});
				}
			});
		}
		else {
			// Starts from the stone balance, so any price type other than gold, stone and
			// friendPoint is compared against stone.
			int price = User.myInfo.wealth.stone;
			switch(productData.priceType) {
				case Wealth.WealthType.gold: {
					price = User.myInfo.wealth.gold;
					break;
				}
				case Wealth.WealthType.stone: {
					price = User.myInfo.wealth.stone;
					break;
				}
				case Wealth.WealthType.friendPoint: {
					price = User.myInfo.wealth.friendPoint;
					break;
				}
			}
			
			// 재화가 충분한가?
			if(price < productData.price) {
				// The int balance is compared with the float price. When the balance is short, the
				// warning key is Shortage plus the enum name, e.g. Shortagegold for gold.
				InfoPopup.ShowWarningPopup(LangPack.Get(string.Format("Shortage{0}", productData.priceType.ToString())), true);
			}
			// 받을 수 있음.
			else {
				SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());
				
				// The confirmation text key is BuyPopup plus the product id, e.g. BuyPopup12; the
				// purchase request is sent only from the confirm callback.
				EarthKeeperPopupUI.ShowPricePopup(LangPack.Get(string.Format("BuyPopup{0}", productData.id)),
				                             productData.priceType,
				                             productData.price,
				                             () => {
					
					// Handles the reply the same way as the market path, except that it refreshes
					// the lobby without checking LobbyUIManager.Instance for null.
					Wealth.BuyProduct(productData.id, (httpStatus, result) => {
							if(httpStatus == HttpManager.HttpStatus.Ok) {
								bool isSuccess = result.GetBoolean("success");
								int status = result.GetInt("status");
								
							if(isSuccess) {
									List<Achievement> clearAchievements = User.myInfo.GetClearAchievements();
									List<Mission> clearMissions = User.myInfo.GetClearMissions();
									
									// 업적 알림.
									if(clearAchievements.Count > 0)
									{
										EffectPopup.ShowPopup("achievement", LangPack.Get("AchievementClear"));
									}
									
									if(clearMissions.Count > 0)
									{
										EffectPopup.ShowPopup("mission_complete", LangPack.Get("MissionClear"));
									}

										SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.slotmachine_lever.ToString());
								LobbyUIManager.Instance.Refresh();
								}
								else
								{
									string message = string.Empty;
									if(result.GetJSONObject("error") != null)
									{
									message = result.GetJSONObject("error").GetString("message");
									}
									else if(result.GetJSONList("error") != null)
									{
										List<JSONObject> errors = result.GetJSONList("error");
										if(errors.Count > 0) {
											message = errors[0].GetString("message");
										}
									}

									InfoPopup.ShowWarningPopup(message, true);
								}
						}});
				}, null, LobbyUIManager.Instance.transform);
			}
		}
	}
}
