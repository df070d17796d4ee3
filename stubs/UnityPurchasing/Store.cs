// Stand-in for Unity IAP: the store's controller, its extensions and the listener the game implements.
using System;

namespace UnityEngine.Purchasing
{
	public enum InitializationFailureReason
	{
	}

	public enum PurchaseFailureReason
	{
		PurchasingUnavailable,
		ExistingPurchasePending,
		ProductUnavailable,
		PaymentDeclined,
		UserCancelled
	}

	public enum PurchaseProcessingResult
	{
		Complete
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);

		void OnInitializeFailed(InitializationFailureReason error);

		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);

		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }

		void InitiatePurchase(Product product);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>();
	}

	public interface IAppleExtensions
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}

		public Product purchasedProduct { get; private set; }
	}

	class StoreController : IStoreController
	{
		readonly IStoreListener m_Listener;

		public StoreController(IStoreListener listener, ProductCollection products)
		{
			m_Listener = listener;
			this.products = products;
		}

		public ProductCollection products { get; private set; }

		/// <summary>The payment is declined, unless a test has set UnityPurchasing.TestPurchasesSucceed.</summary>
		public void InitiatePurchase(Product product)
		{
			if (!UnityPurchasing.TestPurchasesSucceed)
			{
				m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				return;
			}
			product.transactionID = Guid.NewGuid().ToString();
			product.receipt = "{\"Store\":\"fake\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"{}\"}";
			m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
		}
	}

	class ExtensionProvider : IExtensionProvider
	{
		public T GetExtension<T>()
		{
			return (T)(object)new AppleExtensions();
		}
	}

	class AppleExtensions : IAppleExtensions
	{
		/// <summary>There is no App Store to restore from: the restore fails.</summary>
		public void RestoreTransactions(Action<bool> callback)
		{
			callback(false);
		}
	}
}
