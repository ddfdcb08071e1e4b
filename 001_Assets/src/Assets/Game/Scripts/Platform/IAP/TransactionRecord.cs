using System;
using System.Collections;

// One deal asked of the billing or the carrier pay: what was bought (detail), its state (Todo until the store
// answers) and the id the deal was asked under. ShopManager keeps them and the save file holds them.
[Serializable]
public class TransactionRecord
{
	public string dealID;
	public ShopIAPItem detail;
	public TransactionState state = TransactionState.Todo;
	public int fish;
	public string price;
	public int requestCount;

	/// <summary>
	/// Parameterless constructor, so a record can be built empty and filled field by field.
	/// </summary>
	public TransactionRecord()
	{
	}

	public TransactionRecord(ShopIAPItem _detail, string _price)
	{
		detail = _detail;
		price = _price;
		// Every new record gets a fresh dealID from ShopManager.
		dealID = ShopManager.Instance().GetRandomID();
		Hashtable product = _detail.GetProduct();
		// fish stays 0 when the product is null or has no "fish" key.
		if (product != null && product.ContainsKey("fish"))
			fish = Convert.ToInt32(product["fish"]);
	}
}
