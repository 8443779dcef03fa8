/*
 * Describes one shop product as an Entity: identity, position, type, payload string, price and
 * image. All values come from the constructor, which passes null to the base class. Only the event
 * flag can change later, through SetBonusEvent. The id is kept inside a CSecureVar<int> and is
 * reached only through the id property.
 */
using UnityEngine;
using SGuard;

public class ProductData : Entity {
	/// <summary>
	/// Backing store for id; the property's getter and setter go through its Get and Set.
	/// </summary>
	private CSecureVar<int> s_id = new CSecureVar<int>();
	public string decript;
	
	public enum ProductType {
		Star,
		GameMoney,
		Cash,
		Slot,
		Npc,
		OutOfIndex
	}

	public ProductType productType = ProductType.OutOfIndex;
	/// <summary>
	/// The constructor always assigns priceType, so this initializer value is replaced; the
	/// constructor's own default is gold.
	/// </summary>
	public Wealth.WealthType priceType = Wealth.WealthType.friendPoint;

	/// <summary>
	/// productData is kept as data; for market-priced products ProductObject uses it as the store
	/// bundle key.
	/// </summary>
	public ProductData(int id, int index, ProductType productType, string productData, string decript, Wealth.WealthType priceType = Wealth.WealthType.gold, int price = 0, int takePrice = 0, string imgName = "", bool eventProduct = false) : base(null) {
		this.id = id;
		this.index = index;
		this.productType = productType;
		this.data = productData;
		this.decript = decript;
		this.priceType = priceType;
		this.price = price;
		this.takePrice = takePrice;
		this.imgName = imgName;
		this.eventProduct = eventProduct;
	}
	public int id {get{return s_id.Get();} private set{s_id.Set(value);} }
	public int index {get; private set;}
	public string data {get; private set;}
	public float price {get; private set;}
	public float takePrice {get; private set;}
	public string imgName {get; private set;}
	public bool eventProduct {get; private set;}

	public override void Init(JSONObject data) {

	}
	
	public override void Update(JSONObject data) {

	}

	public void SetBonusEvent(bool isOpen)
	{
		eventProduct = isOpen;
	}
}
