using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Sells the full version and the guns through the store, and hands each bought product to the
/// Controller.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener {

	private IStoreController store;

	void Start () {
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		builder.AddProduct("full.version.gb", ProductType.NonConsumable);
		// Guns 1 to 9 are sold as "2.gb" to "10.gb".
		for (int i=2; i<=10; i++) {
			builder.AddProduct(i+".gb", ProductType.NonConsumable);
		}
		UnityPurchasing.Initialize(this, builder);
	}

	public void BuyProductID(string productId) {
		store.InitiatePurchase(store.products.WithID(productId));
	}

	/// <summary>
	/// Hands over again every product that the store holds a receipt for.
	/// </summary>
	public void RestorePurchases() {
		foreach (Product product in store.products.all) {
			if (product.hasReceipt) deliver(product.definition.id);
		}
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
		store = controller;
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {
		deliver(e.purchasedProduct.definition.id);
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason reason) {
		Debug.Log("purchase of "+product.definition.id+" failed: "+reason);
	}

	void deliver(string id) {
		Controller controller = GameObject.Find("Controller").GetComponent<Controller>();
		if (id=="full.version.gb") controller.boughtFullVersion();
		else controller.boughtGun(id);
	}
}
