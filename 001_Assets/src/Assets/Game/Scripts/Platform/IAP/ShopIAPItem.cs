using System;
using System.Collections;
using UniParseJSON;

// A product for sale (type, productname, price, productid and what it gives), kept as JSON text so that the save file
// and the shop config can hold it. RequestDeal asks the store for it and records the deal as a Todo transaction.
[Serializable]
public class ShopIAPItem
{
	public string product;
	/// <summary>
	/// Only the JSON string is saved. GetProduct rebuilds this cache on first use after loading.
	/// </summary>
	[NonSerialized]
	private Hashtable productHash;

	public virtual void SetProduct(Hashtable _product)
	{
		productHash = _product;
		product = JSONHelper.JsonEncode(_product);
	}

	public virtual Hashtable GetProduct()
	{
		if (productHash == null)
			productHash = string.IsNullOrEmpty(product) ? new Hashtable() : JSONHelper.JsonDecode(product) as Hashtable;
		return productHash;
	}

	// the carrier pay: the deal is answered by the pay SDK to ShopManager (PurchaseItemSuccess / PurchaseItemFailed)
	public virtual TransactionRecord RequestDeal()
	{
		Hashtable p = GetProduct();
		// The deal is recorded and saved before the store call, so it exists even if the app stops
		// during payment.
		TransactionRecord transaction = AddTransaction(Convert.ToString(p["price"]));
		PaySDK.Pay(Convert.ToString(p["productid"]), Convert.ToString(p["productname"]), transaction.price);
		return transaction;
	}

	// Google billing at the store's price: the answer comes back through GoogleIABManager's events
	public virtual TransactionRecord RequestDeal(string _price)
	{
		TransactionRecord transaction = AddTransaction(_price);
		GoogleIAB.purchaseProduct(Convert.ToString(GetProduct()["productid"]), transaction.dealID);
		return transaction;
	}

	protected virtual TransactionRecord AddTransaction(string _price)
	{
		// ShopManager.AddTransaction makes this the curTransaction. The purchase callbacks act on
		// curTransaction, so a second RequestDeal before an answer replaces it.
		TransactionRecord transaction = new TransactionRecord(this, _price);
		ShopManager.Instance().AddTransaction(transaction);
		return transaction;
	}
}
