// Stand-in for Unity IAP: the store's controller, its extensions and the listener the game implements.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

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
			product.transactionID = "GPA." + Guid.NewGuid().ToString();
			product.receipt = GooglePlayReceipt(product);
			m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
		}

		/// <summary>The receipt in Google Play's form: the purchase's JSON and its signature in the payload, inside Unity IAP's receipt.
		/// The signature is not Google's (there is no Google Play here): it is base64 like one, and no key verifies it.</summary>
		static string GooglePlayReceipt(Product product)
		{
			string purchase = JsonConvert.SerializeObject(new Dictionary<string, object>
			{
				{ "orderId", product.transactionID },
				{ "packageName", Application.identifier },
				{ "productId", product.definition.storeSpecificId },
				{ "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
				{ "purchaseState", 0 },
				{ "purchaseToken", Guid.NewGuid().ToString("N") }
			});
			string payload = JsonConvert.SerializeObject(new Dictionary<string, object>
			{
				{ "json", purchase },
				{ "signature", Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(purchase))) }
			});
			return JsonConvert.SerializeObject(new Dictionary<string, object>
			{
				{ "Store", GooglePlay.Name },
				{ "TransactionID", product.transactionID },
				{ "Payload", payload }
			});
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
