// Stand-in for the Unibill in-app purchase plugin (Unibiller): currencies kept in PlayerPrefs; purchases answer unpaid.
#pragma warning disable CS0067
using System;
using System.Globalization;
using UnityEngine;
using Unibill;

namespace Unibill
{
	public class PurchasableItem
	{
		internal PurchasableItem(string id) { Id = id; }

		public string Id { get; private set; }
		public string name { get { return Id; } }
		/// <summary>
		/// Gives null, where Unibill gives the store's localized price text.
		/// </summary>
		public string localizedPriceString { get { return null; } }
	}

	public class PurchaseEvent
	{
		internal PurchaseEvent(PurchasableItem item, string receipt) { PurchasedItem = item; Receipt = receipt; }

		public PurchasableItem PurchasedItem { get; private set; }
		public string Receipt { get; private set; }
	}
}

public enum UnibillState { SUCCESS, CRITICAL_ERROR }

public class Unibiller
{
	static bool paid;

	public static event Action<UnibillState> onBillerReady;
	public static event Action<bool> onTransactionsRestored;
	public static event Action<PurchasableItem> onPurchaseCancelled;
	public static event Action<PurchasableItem> onPurchaseFailed;
	public static event Action<PurchaseEvent> onPurchaseCompleteEvent;

	// For tests only: makes every following purchase and restore answer paid (true) or unpaid (false).
	public static void SetPurchasesPaidForTest(bool answerPaid) { paid = answerPaid; }

	public static void Initialise()
	{
		// Reports SUCCESS at once, inside the call, where Unibill reports readiness once the store
		// answers.
		if (onBillerReady != null) onBillerReady(UnibillState.SUCCESS);
	}

	public static void initiatePurchase(string purchasableId, string developerPayload)
	{
		PurchasableItem item = GetPurchasableItemById(purchasableId);
		if (!paid)
		{
			if (onPurchaseFailed != null) onPurchaseFailed(item);
			return;
		}
		PlayerPrefs.SetInt(CountKey(item), GetPurchaseCount(item) + 1);
		// The receipt is only the id after "receipt:"; no store receipt is made.
		if (onPurchaseCompleteEvent != null) onPurchaseCompleteEvent(new PurchaseEvent(item, "receipt:" + purchasableId));
	}

	public static void restoreTransactions()
	{
		if (onTransactionsRestored != null) onTransactionsRestored(paid);
	}

	public static int GetPurchaseCount(PurchasableItem item) { return PlayerPrefs.GetInt(CountKey(item), 0); }

	public static PurchasableItem GetPurchasableItemById(string unibillPurchasableId) { return new PurchasableItem(unibillPurchasableId); }

	public static decimal GetCurrencyBalance(string currencyIdentifier)
	{
		return decimal.Parse(PlayerPrefs.GetString(BalanceKey(currencyIdentifier), "0"), CultureInfo.InvariantCulture);
	}

	public static void CreditBalance(string currencyIdentifier, decimal amount)
	{
		SetBalance(currencyIdentifier, GetCurrencyBalance(currencyIdentifier) + amount);
	}

	public static bool DebitBalance(string currencyIdentifier, decimal amount)
	{
		decimal balance = GetCurrencyBalance(currencyIdentifier);
		if (balance < amount) return false;
		SetBalance(currencyIdentifier, balance - amount);
		return true;
	}

	static void SetBalance(string currencyIdentifier, decimal balance)
	{
		PlayerPrefs.SetString(BalanceKey(currencyIdentifier), balance.ToString(CultureInfo.InvariantCulture));
	}

	static string BalanceKey(string currencyIdentifier) { return "unibill.balance." + currencyIdentifier; }

	static string CountKey(PurchasableItem item) { return "unibill.purchases." + item.Id; }
}
