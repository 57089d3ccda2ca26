// Stand-ins of Unity's service packages: Unity Ads (UnityEngine.Advertisements), Unity Analytics
// (UnityEngine.Analytics), Unity IAP (UnityEngine.Purchasing), and UnityEngine.Assertions.
// No ad, analytics or store service is reached: ads report Finished, events are recorded, the store answers unpaid.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	/// <summary>Ready after Initialize; a shown ad reports Finished (a test may set another result).</summary>
	public static class Advertisement
	{
		/// <summary>
		/// Always true in this stub, whereas Unity Ads reports support only on the platforms it
		/// serves.
		/// </summary>
		public static bool isSupported { get { return true; } }
		public static bool isInitialized { get; private set; }
		public static ShowResult nextResult = ShowResult.Finished;
		/// <summary>The placements shown, in order.</summary>
		public static readonly List<string> shown = new List<string>();
		public static void Initialize(string gameId, bool testMode = false) { isInitialized = true; }
		/// <summary>
		/// Any placement is ready once Initialize has run here; Unity Ads checks whether that
		/// placement has an ad loaded.
		/// </summary>
		public static bool IsReady(string placementId) { return isInitialized; }
		public static void Show(string placementId, ShowOptions options)
		{
			shown.Add(placementId);
			// The result arrives at once, inside Show, while Unity Ads calls back only after the
			// ad closes.
			options?.resultCallback?.Invoke(nextResult);
		}
	}
}

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok }

	/// <summary>Records each custom event instead of sending it.</summary>
	public static class Analytics
	{
		public static readonly List<KeyValuePair<string, IDictionary<string, object>>> events = new List<KeyValuePair<string, IDictionary<string, object>>>();
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			events.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
			return AnalyticsResult.Ok;
		}
	}
}

namespace UnityEngine.Assertions
{
	/// <summary>
	/// Empty in this stub; Unity's Assert has methods such as IsTrue and AreEqual.
	/// </summary>
	public static class Assert { }
}

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable }
	public enum InitializationFailureReason { NoProductsAvailable }
	public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }
	public enum PurchaseProcessingResult { Complete, Pending }

	public interface IExtensionProvider { }
	public interface IPurchasingModule { }

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }
		public ConfigurationBuilder AddProduct(string id, ProductType type) { products.Add(new ProductDefinition(id)); return this; }
	}

	public class ProductDefinition
	{
		public ProductDefinition(string id) { this.id = id; }
		public string id { get; private set; }
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; internal set; }
	}

	public class Product
	{
		public ProductDefinition definition { get; internal set; }
		public ProductMetadata metadata { get; internal set; }
		public bool availableToPurchase { get; internal set; }
	}

	public class ProductCollection
	{
		internal readonly List<Product> list = new List<Product>();
		public Product WithID(string id) { return list.FirstOrDefault(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs { }

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(string productId);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	/// <summary>
	/// The store: it knows the products it is given and their prices (the setting prices, product id to
	/// price text), and it answers unpaid: every purchase fails as declined unless a test's own call sets testPays.
	/// </summary>
	public static class UnityPurchasing
	{
		public static readonly Dictionary<string, string> prices = new Dictionary<string, string>();
		public static bool testPays;

		class Store : IStoreController, IExtensionProvider
		{
			public IStoreListener listener;
			public ProductCollection products { get; } = new ProductCollection();
			public void InitiatePurchase(string productId)
			{
				var product = products.WithID(productId);
				if (product == null || !product.availableToPurchase) listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
				else if (!testPays) listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				else listener.ProcessPurchase(new PurchaseEventArgs());
			}
		}

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = new Store { listener = listener };
			foreach (var d in builder.products)
			{
				prices.TryGetValue(d.id, out var price);
				store.products.list.Add(new Product { definition = d, availableToPurchase = price != null, metadata = new ProductMetadata { localizedPriceString = price ?? "" } });
			}
			// The listener is called at once, inside Initialize, while Unity IAP answers
			// asynchronously.
			if (store.products.list.Any(p => p.availableToPurchase)) listener.OnInitialized(store, store);
			else listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
		}
	}
}
