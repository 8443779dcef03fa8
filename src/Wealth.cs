/*
 * Holds the user's star, gold, stone and friendPoint balances in SGuard secure variables. Init
 * loads them from JSON, and Update overwrites only the keys present. Stars recharge one at a time,
 * driven by nextChargeTime and chargeTime. The static methods post purchase and coupon requests
 * and pass the server reply to a callback. Purchases also send tracking logs and offer a retry
 * popup on failure.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Wealth : Entity
{
	public enum WealthType
	{
		/// <summary>
		/// market is -1, below the run from star = 0 to OutOfIndex = 4.
		/// </summary>
		market = -1,
		star = 0,
		gold,
		stone,
		friendPoint,
		OutOfIndex
	}

	protected SGuard.CSecureVar<int> se_star = new SGuard.CSecureVar<int>();
	protected SGuard.CSecureVar<int> se_gold = new SGuard.CSecureVar<int>();
	protected SGuard.CSecureVar<int> se_stone = new SGuard.CSecureVar<int>();
	protected SGuard.CSecureVar<int> se_friendPoint = new SGuard.CSecureVar<int>();

	public int star
	{
		get
		{
			// Reading star can change state. If there are fewer than 5 stars and the charge time
			// has passed, one star is added and nextChargeTime moves forward by chargeTime
			// minutes. Only one star is added per read. For example, 2 stars overdue by 40 minutes
			// with chargeTime 15 gives 3 on the first read, and the new time is still overdue, so
			// the next read gives 4. A value above 5 set by the server is kept.
			if (se_star.Get() < 5 && RemainTime() <= 0L)
			{
				nextChargeTime = nextChargeTime.AddMinutes(chargeTime);
				se_star.Set(se_star.Get() + 1);
			}
			return se_star.Get();
		}
		protected set { se_star.Set(value); }
	}

	public int gold
	{
		get { return se_gold.Get(); }
		protected set { se_gold.Set(value); }
	}

	public int stone
	{
		get { return se_stone.Get(); }
		protected set { se_stone.Set(value); }
	}

	public int friendPoint
	{
		get { return se_friendPoint.Get(); }
		protected set { se_friendPoint.Set(value); }
	}

	public DateTime lastUpdated
	{
		get;
		protected set;
	}

	public DateTime nextChargeTime
	{
		get;
		protected set;
	}

	public int chargeTime
	{
		get;
		protected set;
	}

	/// <summary>
	/// With no data, the balances stay at the secure variables' defaults and Init is not run.
	/// </summary>
	public Wealth(JSONObject data = null) : base(null)
	{
		if (data != null)
		{
			Init(data);
		}
	}

	public override void Init(JSONObject data)
	{
		star = data.GetInt("star");
		gold = data.GetInt("gold");
		stone = data.GetInt("stone");
		friendPoint = data.GetInt("friendPoint");
		// chargeTime defaults to 15 minutes. remainTimeStar is in milliseconds, because 10000
		// ticks equal 1 ms, so the default of 900000 means 15 minutes from now.
		chargeTime = data.GetInt("chargeTime", 15);
		nextChargeTime = Timef.time.AddTicks(data.GetInt("remainTimeStar", 900000) * 10000L);
		// When lastUpdated is missing, the current Timef.time is formatted and parsed back, which
		// gives the present time truncated to seconds. A string in any other format makes
		// ParseExact throw.
		lastUpdated = DateTime.ParseExact(data.GetString("lastUpdated", Timef.time.ToString("yyyyMMddHHmmss")), "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Unlike Init, Update keeps fields whose keys are absent. lastUpdated, however, is always
	/// reset, to the present time when missing.
	/// </summary>
	public override void Update(JSONObject data)
	{
		if (data.Get("star") != null)
		{
			star = data.GetInt("star");
		}
		if (data.Get("gold") != null)
		{
			gold = data.GetInt("gold");
		}
		if (data.Get("stone") != null)
		{
			stone = data.GetInt("stone");
		}
		if (data.Get("friendPoint") != null)
		{
			friendPoint = data.GetInt("friendPoint");
		}
		if (data.Get("chargeTime") != null)
		{
			chargeTime = data.GetInt("chargeTime");
		}
		if (data.Get("remainTimeStar") != null)
		{
			nextChargeTime = Timef.time.AddTicks(data.GetInt("remainTimeStar") * 10000L);
		}
		lastUpdated = DateTime.ParseExact(data.GetString("lastUpdated", Timef.time.ToString("yyyyMMddHHmmss")), "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Returns milliseconds until the next star. It is 0 at 5 or more stars and negative when a
	/// charge is overdue. It reads se_star directly, because using star would re-enter the
	/// recharging getter.
	/// </summary>
	public long RemainTime()
	{
		if (se_star.Get() >= 5)
		{
			return 0L;
		}
		return nextChargeTime.Ticks / 10000L - Timef.time.Ticks / 10000L;
	}

	/// <summary>
	/// Asks the server to return the user's id, wealth and userRecord.obtainGold with the result.
	/// On success, it logs the purchase end and the product type with its takePrice, then calls
	/// callBack. On failure, the retry popup re-runs the same purchase. Cancelling does nothing, so
	/// callBack is never called.
	/// </summary>
	public static void BuyProduct(int productId, JSON.CallbackJSON callBack)
	{
		List<Dictionary<string, object>> reqEntities = new List<Dictionary<string, object>>();
		reqEntities.Add(Util.CreateEntityReq("user", -1, new object[]
		{
			"id",
			"wealth",
			Util.CreateEntityReq("userRecord", -1, new object[]
			{
				"obtainGold"
			})
		}));
		SendLog.Send(SendLog.LogType.track_game_shop_purchase_init, string.Empty, -999);
		JSON.post(Config.URL_PRODUCT_BUY, new Dictionary<string, object>
		{
			{
				"productId",
				productId
			},
			{
				"entities",
				reqEntities
			}
		}, delegate(HttpManager.HttpStatus httpStatus, JSONObject data)
		{
			if (httpStatus == HttpManager.HttpStatus.Ok)
			{
				ProductData productData = ProductTable.GetProductData(productId);
				SendLog.Send(SendLog.LogType.track_game_shop_purchase_end, string.Empty, -999);
				SendLog.Send(SendLog.LogType.track_game_shop_item_get, string.Format("{0}_{1}", productData.productType.ToString(), productData.takePrice.ToString()), -999);
				if (callBack != null)
				{
					callBack(httpStatus, data);
				}
			}
			else
			{
				ConnectErrorPopup.ShowRetryPopup(delegate
				{
					BuyProduct(productId, callBack);
				},
				delegate
				{
				});
			}
		});
	}

	/// <summary>
	/// Same flow as the simpler overload. It also sends the transaction's id, credits, nickName and
	/// udid plus fromCRM, and requests hasMissions and crm as well. A retry resends the same
	/// transaction object.
	/// </summary>
	public static void BuyProduct(int productId, Manager4Game.TransactionInfo transaction, bool fromCRM, JSON.CallbackJSON callBack)
	{
		List<Dictionary<string, object>> reqEntities = new List<Dictionary<string, object>>();
		reqEntities.Add(Util.CreateEntityReq("user", -1, new object[]
		{
			"id",
			"wealth",
            "hasMissions",
            "crm",
			Util.CreateEntityReq("userRecord", -1, new object[]
			{
				"obtainGold"
			})
		}));
		SendLog.Send(SendLog.LogType.track_game_shop_purchase_init, string.Empty, -999);
		JSON.post(Config.URL_PRODUCT_BUY, new Dictionary<string, object>
		{
			{
				"productId",
				productId
			},
			{
				"transactionId",
				transaction.transactionId
			},
			{
				"credits",
				transaction.credits
			},
			{
				"id",
				transaction.id
			},
			{
				"nickName",
				transaction.nickName
			},
			{
				"udid",
				transaction.udid
			},
			{
				"fromCRM",
				fromCRM
			},
			{
				"entities",
				reqEntities
			}
		}, delegate(HttpManager.HttpStatus httpStatus, JSONObject data)
		{
			if (httpStatus == HttpManager.HttpStatus.Ok)
			{
				ProductData productData = ProductTable.GetProductData(productId);
				SendLog.Send(SendLog.LogType.track_game_shop_purchase_end, string.Empty, -999);
				SendLog.Send(SendLog.LogType.track_game_shop_item_get, string.Format("{0}_{1}", productData.productType.ToString(), productData.takePrice.ToString()), -999);
				if (callBack != null)
				{
					callBack(httpStatus, data);
				}
			}
			else
			{
				ConnectErrorPopup.ShowRetryPopup(delegate
				{
					BuyProduct(productId, transaction, fromCRM, callBack);
				},
				delegate
				{
				});
			}
		});
	}

	/// <summary>
	/// Asks for the user's messages in the reply. There is no logging or retry here: callBack gets
	/// any status, including failures.
	/// </summary>
	public static void InputCoupon(string couponId, JSON.CallbackJSON callBack)
	{
		List<Dictionary<string, object>> reqEntities = new List<Dictionary<string, object>>();
		reqEntities.Add(Util.CreateEntityReq("user", -1, new object[]
		{
			"id",
			"messages"
		}));

		JSON.post(Config.URL_PRODUCT_COUPON, new Dictionary<string, object>
		{
			{
				"number",
				couponId
			},
			{
				"entities",
				reqEntities
			}
		}, delegate(HttpManager.HttpStatus httpStatus, JSONObject data)
		{
			if (callBack != null)
			{
				callBack(httpStatus, data);
			}
		});
	}
}
