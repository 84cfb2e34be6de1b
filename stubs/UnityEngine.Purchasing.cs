// Stand-in for the store plug-in (UnityEngine.Purchasing), holding what Purchaser calls. There is
// no billing service: the store answers unpaid and declines every purchase, until a test's own
// call sets StoreStandIn.acceptsPurchases; then it keeps a receipt for each product bought.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing {
	public enum ProductType { NonConsumable }
	public enum PurchaseProcessingResult { Complete }
	public enum PurchaseFailureReason { PaymentDeclined }

	public interface IExtensionProvider {}

	public interface IStoreListener {
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public interface IStoreController {
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public class ProductDefinition { public string id; }

	public class Product {
		public ProductDefinition definition;
		public bool hasReceipt { get { return StoreStandIn.receipts.Contains(definition.id); } }
	}

	public class ProductCollection {
		public Product[] all;
		public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs { public Product purchasedProduct; }

	public class StandardPurchasingModule {
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder {
		internal readonly List<Product> products = new List<Product>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

		public ConfigurationBuilder AddProduct(string id, ProductType type) {
			products.Add(new Product { definition = new ProductDefinition { id = id } });
			return this;
		}
	}

	public static class UnityPurchasing {
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
			// Initialization finishes at once, inside Initialize, with a null extension provider;
			// in Unity IAP it completes later and can fail through OnInitializeFailed, which this
			// stub's listener lacks.
			listener.OnInitialized(new StoreStandIn(listener, builder.products.ToArray()), null);
		}
	}

	/// <summary>The store itself (stand-in only).</summary>
	public class StoreStandIn : IStoreController {
		public static bool acceptsPurchases;
		internal static readonly HashSet<string> receipts = new HashSet<string>();
		readonly IStoreListener listener;

		public ProductCollection products { get; }

		internal StoreStandIn(IStoreListener listener, Product[] products) {
			this.listener = listener;
			this.products = new ProductCollection { all = products };
		}

		/// <summary>A new account: unpaid, with no receipts.</summary>
		public static void Reset() {
			acceptsPurchases = false;
			receipts.Clear();
		}

		public void InitiatePurchase(Product product) {
			if (!acceptsPurchases) {
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				return;
			}
			receipts.Add(product.definition.id);
			listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
		}
	}
}
