// Stand-in for Unity IAP: products as the store knows them (no store data: titles and prices are blank).
using System;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable
	}

	public class ProductDefinition
	{
		internal ProductDefinition(string id, string storeSpecificId, ProductType type)
		{
			this.id = id;
			this.storeSpecificId = storeSpecificId;
			this.type = type;
		}

		public string id { get; private set; }

		public string storeSpecificId { get; private set; }

		public ProductType type { get; private set; }
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; private set; } = string.Empty;

		public string localizedTitle { get; private set; } = string.Empty;

		public string localizedDescription { get; private set; } = string.Empty;

		public string isoCurrencyCode { get; private set; } = string.Empty;

		public decimal localizedPrice { get; private set; }
	}

	public class Product
	{
		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
		}

		public ProductDefinition definition { get; private set; }

		public ProductMetadata metadata { get; } = new ProductMetadata();

		public bool availableToPurchase
		{
			get { return true; }
		}

		/// <summary>The purchase's receipt; null until a purchase succeeds.</summary>
		public string receipt { get; internal set; }

		public string transactionID { get; internal set; }
	}

	public class ProductCollection
	{
		internal ProductCollection(Product[] products)
		{
			all = products;
		}

		public Product[] all { get; private set; }

		public Product WithID(string id)
		{
			return Array.Find(all, product => product.definition.id == id);
		}
	}
}
