// Stand-in for the publisher's billing (in-app purchase) service: nothing is purchased; a purchase
// attempt fails. Only a test's own call to SimulatePurchase makes a product owned.
using System.Collections.Generic;
using strange.extensions.command.impl;
using strange.extensions.signal.impl;
using UnityEngine;

namespace TabTale
{
	public enum EPurchaseIAPResult
	{
		Success,
		Failed
	}

	public class PurchaseIAPResult
	{
		public EPurchaseIAPResult result;

		public PurchaseIAPResult(EPurchaseIAPResult result)
		{
			this.result = result;
		}
	}

	public class IAPPurchaseDoneSignal : Signal<PurchaseIAPResult> { }

	public class PurchasesRestoredSignal : Signal<bool> { }

	public class RequestRestoreSignal : Signal { }

	public class BuyItemResult
	{
		public enum resultCodeEnum
		{
			OK,
			Failed
		}

		public resultCodeEnum resultCode;
	}

	public enum CurrencyType
	{
		AutoDetect
	}

	public interface IBillingService
	{
		bool IsPurchased(string iapId);
		bool IsConsumable(string iapId);
		string GetLocalizedPriceString(string iapId);
	}

	public class BillingService : IBillingService
	{
		[Inject]
		public IAPPurchaseDoneSignal purchaseDoneSignal { get; set; }

		HashSet<string> m_Purchased = new HashSet<string>();

		public bool IsPurchased(string iapId)
		{
			return m_Purchased.Contains(iapId);
		}

		// The game's products are all non-consumable.
		public bool IsConsumable(string iapId)
		{
			return false;
		}

		// No store answers with prices here.
		public string GetLocalizedPriceString(string iapId)
		{
			return string.Empty;
		}

		// For tests only: the store reports the product bought.
		public void SimulatePurchase(string iapId)
		{
			m_Purchased.Add(iapId);
			purchaseDoneSignal.Dispatch(new PurchaseIAPResult(EPurchaseIAPResult.Success));
		}
	}

	public class StoreManager
	{
		[Inject]
		public IAPPurchaseDoneSignal purchaseDoneSignal { get; set; }

		public void BuyItem(string itemId, CurrencyType currency)
		{
			Debug.Log("StoreManager: no store to buy " + itemId + " from");
			purchaseDoneSignal.Dispatch(new PurchaseIAPResult(EPurchaseIAPResult.Failed));
		}
	}

	// Restoring asks billing again; the store answers with what billing owns.
	public class RequestRestoreCommand : Command
	{
		[Inject]
		public PurchasesRestoredSignal restoredSignal { get; set; }

		public override void Execute()
		{
			Debug.Log("RequestRestoreCommand: restore purchases");
			restoredSignal.Dispatch(true);
		}
	}

	// Owned item quantities, kept in PlayerPrefs so they survive a restart.
	public class InventoryStateModel
	{
		const string c_Prefix = "inventory_";

		public bool HasItem(string itemId)
		{
			return PlayerPrefs.GetInt(c_Prefix + itemId, 0) > 0;
		}

		public void SetQuantity(string itemId, int quantity)
		{
			PlayerPrefs.SetInt(c_Prefix + itemId, quantity);
			PlayerPrefs.Save();
		}
	}
}

namespace TabTale.IAP
{
	public static class RESULT_CODES
	{
		public const EPurchaseIAPResult SUCCESS = EPurchaseIAPResult.Success;
	}
}
