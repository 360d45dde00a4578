// Stand-in for Unity IAP (UnityEngine.Purchasing): a local store with no payment. It initialises with the configured
// products (no receipt); every purchase fails as declined.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
	public interface IPurchasingModule { }
	public interface IStoreConfiguration { }
}

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum FakeStoreUIMode { Default, StandardUser, DeveloperUser }
	public enum AndroidStore { GooglePlay, AmazonAppStore, CloudMoolah, SamsungApps, XiaomiMiPay, NotSpecified }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
	public enum PurchaseFailureReason
	{
		PurchasingUnavailable,
		ExistingPurchasePending,
		ProductUnavailable,
		SignatureInvalid,
		UserCancelled,
		PaymentDeclined,
		DuplicateTransaction,
		Unknown,
	}
	/// <summary>CloudMoolah registration errors (only a parameter type here).</summary>
	public enum FastRegisterError { PasswordEmpty, IsMobileEmpty, MobileHasRegistered, NetworkError, Unknown }

	public interface IStoreExtension { }

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
		void RegisterPurchaseDeferredListener(Action<Product> callback);
	}

	public interface IGooglePlayConfiguration : IStoreConfiguration
	{
		void SetPublicKey(string key);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
		void InitiatePurchase(string productId);
		void ConfirmPendingPurchase(Product product);
	}

	public interface IStoreListener
	{
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
	}

	public static class AppleAppStore { public const string Name = "AppleAppStore"; }
	public static class GooglePlay { public const string Name = "GooglePlay"; }

	public class ProductDefinition
	{
		public ProductDefinition(string id, string storeSpecificId, ProductType type)
		{
			this.id = id;
			this.storeSpecificId = storeSpecificId;
			this.type = type;
		}

		public ProductDefinition(string id, ProductType type) : this(id, id, type) { }

		public string id { get; private set; }
		public string storeSpecificId { get; private set; }
		public ProductType type { get; private set; }
	}

	public class ProductMetadata
	{
		public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
		{
			localizedPriceString = priceString;
			localizedTitle = title;
			localizedDescription = description;
			isoCurrencyCode = currencyCode;
			this.localizedPrice = localizedPrice;
		}

		public string localizedPriceString { get; internal set; }
		public string localizedTitle { get; internal set; }
		public string localizedDescription { get; internal set; }
		public string isoCurrencyCode { get; internal set; }
		public decimal localizedPrice { get; internal set; }
	}

	public class Product
	{
		internal Product(ProductDefinition definition, ProductMetadata metadata)
		{
			this.definition = definition;
			this.metadata = metadata;
			availableToPurchase = true;
		}

		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; internal set; }
		public bool availableToPurchase { get; internal set; }
		public string transactionID { get; internal set; }
		public string receipt { get; internal set; }
		public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }
	}

	public class ProductCollection
	{
		readonly Product[] m_products;

		internal ProductCollection(Product[] products) { m_products = products; }

		public Product[] all { get { return m_products; } }
		public HashSet<Product> set { get { return new HashSet<Product>(m_products); } }

		public Product WithID(string id)
		{
			foreach (Product p in m_products) if (p.definition.id == id) return p;
			return null;
		}

	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
		public Product purchasedProduct { get; private set; }
	}

	/// <summary>Store-specific ids of a product: { { "id", StoreName }, ... }.</summary>
	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		readonly Dictionary<string, string> m_dic = new Dictionary<string, string>();

		public void Add(string id, params string[] stores)
		{
			foreach (string store in stores) m_dic[store] = id;
		}

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return m_dic.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return m_dic.GetEnumerator(); }
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		static StandardPurchasingModule s_instance;

		StandardPurchasingModule() { }

		public static StandardPurchasingModule Instance()
		{
			if (s_instance == null) s_instance = new StandardPurchasingModule();
			return s_instance;
		}

		public FakeStoreUIMode useFakeStoreUIMode { get; set; }
		/// <summary>
		/// The stub always reports NotSpecified, while Unity reports the Android store the build
		/// targets.
		/// </summary>
		public AndroidStore androidStore { get { return AndroidStore.NotSpecified; } }
	}

	public class ConfigurationBuilder
	{
		readonly List<ProductDefinition> m_products = new List<ProductDefinition>();
		readonly StandInStore.Configuration m_configuration = new StandInStore.Configuration();

		ConfigurationBuilder() { }

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			// The modules are ignored here, and each call builds a new, empty configuration.
			return new ConfigurationBuilder();
		}

		public HashSet<ProductDefinition> products { get { return new HashSet<ProductDefinition>(m_products); } }

		public T Configure<T>() where T : IStoreConfiguration
		{
			if (m_configuration is T) return (T)(object)m_configuration;
			return default(T);
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type) { return AddProduct(id, type, null); }

		/// <summary>
		/// The stub ignores storeIDs, so the store-specific id always equals the product id; Unity
		/// uses the given per-store ids. A repeated id replaces the earlier definition.
		/// </summary>
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			m_products.RemoveAll(p => p.id == id);
			m_products.Add(new ProductDefinition(id, id, type));
			return this;
		}

		internal List<ProductDefinition> Definitions { get { return m_products; } }
	}

	public static class UnityPurchasing
	{
		/// <summary>Answers at once: OnInitialized with the configured products, or OnInitializeFailed(NoProductsAvailable).</summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			// This answers within the call, while Unity IAP initialises asynchronously and calls
			// the listener later.
			List<Product> products = new List<Product>();
			foreach (ProductDefinition d in builder.Definitions)
			{
				products.Add(new Product(d, StandInStore.MetadataFor(d)));
			}
			if (products.Count == 0)
			{
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				return;
			}
			StandInStore.Controller controller = new StandInStore.Controller(listener, new ProductCollection(products.ToArray()));
			listener.OnInitialized(controller, controller);
		}
	}

	/// <summary>
	/// The local store behind the stand-in. Nothing is paid here: a purchase is declined.
	/// </summary>
	public static class StandInStore
	{
		internal static ProductMetadata MetadataFor(ProductDefinition d)
		{
			// Every product gets a fixed price of 2.99 USD, and only "full_version" gets its own
			// title and description; Unity takes localised metadata from the store.
			return new ProductMetadata("$2.99", d.id == "full_version" ? "Full version" : d.id, d.id == "full_version" ? "Unlocks every weapon" : "", "USD", 2.99m);
		}

		internal class Configuration : IGooglePlayConfiguration
		{
			public string publicKey;
			public void SetPublicKey(string key) { publicKey = key; }
		}

		internal class AppleExtensions : IAppleExtensions
		{
			internal Action<Product> deferredListener;

			/// <summary>There is no store account to restore from: answers false.</summary>
			public void RestoreTransactions(Action<bool> callback)
			{
				if (callback != null) callback(false);
			}

			public void RegisterPurchaseDeferredListener(Action<Product> callback) { deferredListener = callback; }
		}

		internal class Controller : IStoreController, IExtensionProvider
		{
			readonly IStoreListener m_listener;
			readonly ProductCollection m_products;
			readonly AppleExtensions m_apple = new AppleExtensions();

			internal Controller(IStoreListener listener, ProductCollection products)
			{
				m_listener = listener;
				m_products = products;
			}

			public ProductCollection products { get { return m_products; } }

			public T GetExtension<T>() where T : IStoreExtension
			{
				if (m_apple is T) return (T)(object)m_apple;
				return default(T);
			}

			public void InitiatePurchase(string productId) { InitiatePurchase(m_products.WithID(productId)); }

			public void InitiatePurchase(Product product)
			{
				if (product == null || !product.availableToPurchase)
				{
					m_listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
					return;
				}
				// Every purchase of an available product fails as PaymentDeclined, so
				// ProcessPurchase is never called; Unity would open the store's purchase flow.
				m_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
			}

			/// <summary>
			/// Does nothing here, as no purchase is ever pending; in Unity it completes a pending
			/// transaction.
			/// </summary>
			public void ConfirmPendingPurchase(Product product) { }
		}
	}
}
