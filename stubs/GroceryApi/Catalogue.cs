// Replacement for the CALNOTOR Thailand store's grocery web API: its data, read from catalogue.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace GroceryApi
{
	public class AppStatusData
	{
		public string CurrentVersion { get; set; }
		public string MinimumVersion { get; set; }
		public bool Unavailable { get; set; }
		public string MinOSVersion { get; set; }
		public string MaxOSVersion { get; set; }
	}

	public class Shelf
	{
		public string Id { get; set; }
		public string Name { get; set; }
	}

	public class Aisle
	{
		public string Id { get; set; }
		public string Name { get; set; }
		public List<Shelf> Shelves { get; set; }
	}

	public class Department
	{
		public string Id { get; set; }
		public string Name { get; set; }
		public List<Aisle> Aisles { get; set; }
	}

	public class Offer
	{
		public string OfferId { get; set; }
		public string Description { get; set; }
		public DateTime ValidFrom { get; set; }
		public DateTime ValidUntil { get; set; }
	}

	public class Product
	{
		public string ProductId { get; set; }
		public string Name { get; set; }
		public string Brand { get; set; }
		public string ShelfId { get; set; }
		public float Price { get; set; }
		public string UnitType { get; set; }
		public string EANBarcode { get; set; }
		public string OfferId { get; set; }
		public bool IsProductNew { get; set; }
	}

	/// <summary>
	/// The store's data: departments, aisles, shelves, offers, products, slots, collection points, delivery areas, customers, Clubcards, buy lists and the app status.
	/// </summary>
	public class Catalogue
	{
		public AppStatusData AppStatus { get; set; }
		public List<Department> Departments { get; set; }
		public List<Offer> Offers { get; set; }
		public List<Product> Products { get; set; }
		public SlotSettings Slots { get; set; }
		public List<CollectionPoint> CollectionPoints { get; set; }
		public List<DeliveryArea> DeliveryAreas { get; set; }
		public List<string> PropertyTypes { get; set; }
		public List<Customer> Customers { get; set; }
		public List<Clubcard> Clubcards { get; set; }
		public List<BuyList> BuyLists { get; set; }
		/// <summary>A basket whose guide price is under this carries a surcharge.</summary>
		public float MinimumBasketValue { get; set; }

		public static Catalogue Load(string path)
		{
			return JsonSerializer.Deserialize<Catalogue>(File.ReadAllText(path));
		}

		public Offer OfferWithId(string offerId)
		{
			return Offers.FirstOrDefault(o => string.Equals(o.OfferId, offerId, StringComparison.OrdinalIgnoreCase));
		}

		public string ShelfName(string shelfId)
		{
			return Departments.SelectMany(d => d.Aisles).SelectMany(a => a.Shelves).Where(s => s.Id == shelfId).Select(s => s.Name).FirstOrDefault();
		}
	}
}
