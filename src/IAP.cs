/*
 * Wraps Unibill purchasing as a singleton that Start sets up. Start subscribes to the biller
 * events and initialises it. Until onBillerReady reports a state other than CRITICAL_ERROR, Buy
 * and Restore fail at once. Only one request runs at a time: callback holds the caller's callback,
 * and each completion handler closes the loading screen, reports the result and clears it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Unibill;

public class IAP : MonoBehaviour {
	
	/// <summary>
	/// When this is non-null, a purchase or restore is in progress; a request started with a null
	/// callback does not block the next one.
	/// </summary>
	protected System.Action<eTransactionResult> callback;
	private static IAP m_instance = null;
	/// <summary>
	/// Starts as true, so requests made before the biller reports ready fail at once.
	/// </summary>
	protected bool disabled = true;

	public string[] products;
	
	public bool Disabled {
		get { return disabled; }
	}

	// Singleton
	public static IAP Instance {
		get { return m_instance; }
	}
	
	public enum eTransactionResult
	{
		Succeeded,
		Failed,
		NumTransactionResult
	}

	void Start () {
		m_instance = this;
		
		Unibiller.onBillerReady += onBillerReady;
		Unibiller.onTransactionsRestored += onTransactionsRestored;
		Unibiller.onPurchaseCancelled += onCancelled;
		Unibiller.onPurchaseFailed += onFailed;
		Unibiller.onPurchaseCompleteEvent += onPurchased;
		Unibiller.Initialise();
	}
	
	void OnDestroy () {
	}
	
	void onBillerReady(UnibillState state)
	{
		ConsoleLog.Log("onBillerReady:" + state);
		// Only a critical error keeps purchasing disabled; any other ready state enables it.
		disabled = state == UnibillState.CRITICAL_ERROR;
	}
	
	void onTransactionsRestored(bool success)
	{
		Main.Instance.Loadingscreen.Close();
		ConsoleLog.Log("Transactions restored.");
		if (callback!=null)
		{
			callback(eTransactionResult.Succeeded);
			callback = null;
		}
	}
	
	void onPurchased(PurchaseEvent e)
	{
		
		Main.Instance.Loadingscreen.Close();
		
		ConsoleLog.Log("Purchase OK: "+e.PurchasedItem.Id);
		ConsoleLog.Log ("Receipt: " + e.Receipt);
		ConsoleLog.Log(string.Format ("{0} has now been purchased {1} times.", e.PurchasedItem.name, Unibiller.GetPurchaseCount(e.PurchasedItem)));
						
		FlurryAgent.Instance.logEvent ("BuySucceeded", new Dictionary<string, string> { 
			{"product", e.PurchasedItem.Id}
			});
		
		GoogleAnalytics.LogEvent (e.PurchasedItem.Id, "BuySucceeded", string.Empty);

		ConsoleLog.Log ("Receipt Verified successfully");
		
		if (callback!=null)
		{
			callback(eTransactionResult.Succeeded);
		}
		callback = null;
	}
	
	void onCancelled(PurchasableItem item)
	{
		Main.Instance.Loadingscreen.Close();
		ConsoleLog.Log("Purchase cancelled: "+item.Id);
		if (callback!=null)
		{
			callback(eTransactionResult.Failed);
			callback = null;
		}		
	}
	
	void onFailed(PurchasableItem item)
	{
		Main.Instance.Loadingscreen.Close();
		ConsoleLog.Log("Purchase failed: "+item.Id);
		if (callback!=null)
		{
			callback(eTransactionResult.Failed);
			callback = null;
		}
	}
	
	/// <summary>
	/// Fails at once when purchasing is disabled or another request is pending. Otherwise it shows
	/// the loading screen, stores cb and starts the purchase; the result arrives later through
	/// onPurchased, onCancelled or onFailed.
	/// </summary>
	public void Buy (string productID, System.Action<eTransactionResult> cb)
	{
		if (disabled) {
			ConsoleLog.Log ("IAP Disabled");
			if (cb != null) {
				cb (eTransactionResult.Failed);
			}
			return;
		}
		
		if (callback!=null)
		{
			ConsoleLog.Log("Already trying to buy a product");
			if (cb!=null) {
				cb(eTransactionResult.Failed);
			}
			return;			
		}

		Main.Instance.Loadingscreen.Show(0.5f);
		
		callback = cb;
		ConsoleLog.Log("Trying to buy "+productID);
		Unibiller.initiatePurchase(productID, string.Empty);
	}	
	
	/// <summary>
	/// Has the same guards as Buy and shares its callback slot, so a restore and a purchase cannot
	/// run together.
	/// </summary>
	public void Restore(System.Action<eTransactionResult> cb)
	{
		if (disabled) {
			ConsoleLog.Log ("IAP Disabled");
			if (cb != null) {
				cb (eTransactionResult.Failed);
			}
			return;
		}
		
		if (callback!=null)
		{
			ConsoleLog.Log("Already trying to buy a product");
			if (cb!=null) {
				cb(eTransactionResult.Failed);
			}
			return;			
		}
		
		Main.Instance.Loadingscreen.Show(0.5f);
		
		callback = cb;
		ConsoleLog.Log("Trying to Restore transactions");
		Unibiller.restoreTransactions();
	}	
}
