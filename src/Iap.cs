using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// アプリ内課金
/// Registers the money packs of MoneyGoods with the store; the caller credits the money on success.
/// </summary>
public class Iap : IStoreListener
{
	private IStoreController controller;
	private Action onSuccess;
	private Action<string> onFailed;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize()
	{
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		foreach (var info in MoneyGoods.Get())
		{
			// Consumable, so the same pack can be bought again.
			builder.AddProduct(info.id, ProductType.Consumable);
		}
		UnityPurchasing.Initialize(this, builder);
	}

	/// <summary>
	/// MoneyGoods.Get() の順の価格表示。ストアの応答前は "---"
	/// </summary>
	public string[] getPriceTexts()
	{
		return MoneyGoods.Get().Select(info =>
		{
			var product = controller == null ? null : controller.products.WithID(info.id);
			// Shows "---" also when the store lists the product as not for sale.
			return product == null || !product.availableToPurchase ? "---" : product.metadata.localizedPriceString;
		}).ToArray();
	}

	/// <summary>
	/// 購入
	/// </summary>
	public void Purchase(string productId, Action onSuccess, Action<string> onFailed)
	{
		// Before OnInitialized, or after initialization failed, purchases fail at once.
		if (controller == null)
		{
			onFailed("The store is not available.");
			return;
		}
		// Only one purchase's callbacks are held. A second Purchase before the result replaces the
		// first's.
		this.onSuccess = onSuccess;
		this.onFailed = onFailed;
		controller.InitiatePurchase(productId);
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		this.controller = controller;
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.logger.LogWarning("Iap", "initialize failed: " + error);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		if (onSuccess != null) onSuccess();
		// Cleared after one result, so a purchase processed with no pending Purchase call
		// completes without calling back.
		onSuccess = null;
		onFailed = null;
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
	{
		if (onFailed != null) onFailed(reason.ToString());
		onSuccess = null;
		onFailed = null;
	}
}
