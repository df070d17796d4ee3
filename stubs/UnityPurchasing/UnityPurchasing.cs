// Stand-in for Unity IAP: UnityPurchasing; the store knows the products the game configures, and every purchase fails as not paid.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public static class UnityPurchasing
	{
		/// <summary>For tests only: when true, purchases succeed and the listener's ProcessPurchase is called. The game never sets it.</summary>
		public static bool TestPurchasesSucceed;

		/// <summary>Initializes the store with the configured products and tells the listener so.</summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			List<Product> products = new List<Product>();
			string store = Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer ? AppleAppStore.Name : GooglePlay.Name;
			foreach (KeyValuePair<string, ConfigurationBuilder.ProductConfiguration> configured in builder.m_Products)
			{
				string storeSpecificId = configured.Value.m_StoreIDs.StoreSpecificId(store) ?? configured.Key;
				products.Add(new Product(new ProductDefinition(configured.Key, storeSpecificId, configured.Value.m_Type)));
			}
			listener.OnInitialized(new StoreController(listener, new ProductCollection(products.ToArray())), new ExtensionProvider());
		}
	}

	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}
	}

	public class ConfigurationBuilder
	{
		internal class ProductConfiguration
		{
			public ProductType m_Type;
			public IDs m_StoreIDs;
		}

		internal readonly Dictionary<string, ProductConfiguration> m_Products = new Dictionary<string, ProductConfiguration>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module)
		{
			return new ConfigurationBuilder();
		}

		public void AddProduct(string id, ProductType type, IDs storeIDs)
		{
			m_Products[id] = new ProductConfiguration { m_Type = type, m_StoreIDs = storeIDs };
		}
	}

	/// <summary>A product's identifiers in each store, by store name.</summary>
	public class IDs
	{
		readonly Dictionary<string, string> m_IdsByStore = new Dictionary<string, string>();

		public void Add(string id, string store)
		{
			m_IdsByStore[store] = id;
		}

		internal string StoreSpecificId(string store)
		{
			string id;
			return m_IdsByStore.TryGetValue(store, out id) ? id : null;
		}
	}

	public static class AppleAppStore
	{
		public const string Name = "AppleAppStore";
	}

	public static class GooglePlay
	{
		public const string Name = "GooglePlay";
	}
}
