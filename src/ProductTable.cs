/*
 * Loads shop products from a CSV resource into a static list kept in file order, which the lobby's
 * product grid shows. LoadTable clears the list first, so a second load replaces the list rather
 * than appending to it. Unlike ItemTable, every row with a repeated id is kept.
 */
using System.Collections.Generic;

/// <summary>
/// Shop products from Table/ProductTable, in file order.
/// </summary>
public class ProductTable : CSVParser
{
	static List<ListDataBase> s_productDataList = new List<ListDataBase>();
	public static List<ListDataBase> productDataList { get { return s_productDataList; } }

	public static void LoadTable()
	{
		s_productDataList.Clear();
		new ProductTable().LoadFile("Table/ProductTable");
	}

	public static ProductData GetProductData(int id)
	{
		// A linear search in file order: the first product with the id wins, and an unknown id
		// gives null. The foreach casts, so every entry must be a ProductData.
		foreach (ProductData product in s_productDataList)
		{
			if (product.id == id)
				return product;
		}
		return null;
	}

	// Columns: ProductID, Index, ProductType, Data, Decript, PriceType, Price, TakePrice, ImgName, EventProduct.
	public override void Parse(string[] inputData)
	{
		if (inputData.Length < _Header.Length)
			return;
		// The numeric and bool columns use Parse, so a malformed cell throws and stops the load.
		s_productDataList.Add(new ProductData(int.Parse(inputData[0]), int.Parse(inputData[1]), Util.Parse<ProductData.ProductType>(inputData[2]),
			inputData[3], inputData[4], Util.Parse<Wealth.WealthType>(inputData[5]), int.Parse(inputData[6]), int.Parse(inputData[7]),
			inputData[8], bool.Parse(inputData[9])));
	}

	public override bool VarifyKey(string keyValue)
	{
		return keyValue != null && keyValue != string.Empty;
	}
}
