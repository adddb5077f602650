// Replacement for the CALNOTOR Thailand store's grocery web API: what the customer buys (favourites, usuals, last and previous orders, shopping lists, the rest of a shelf), buy lists, Clubcard points, collection point addresses, substitutions and the cache.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace GroceryApi
{
	public class Clubcard
	{
		public string Number { get; set; }
		public string Postcode { get; set; }
		public int Points { get; set; }
	}

	/// <summary>A list of products the store puts together (a season's or an occasion's).</summary>
	public class BuyList
	{
		public string BuyListId { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public string ImageUrl { get; set; }
		public List<string> ProductIds { get; set; }
	}

	public static partial class Program
	{
		const int InvalidClubcard = 2110;
		/// <summary>Baht a Clubcard point is worth.</summary>
		const float PointValue = 0.01f;

		static void MapFavourites(WebApplication app, Catalogue catalogue, Shop shop)
		{
			Map(app, "ListFavourites", (request, http) => WithCustomer(catalogue, shop, http, customer =>
				ProductPage(catalogue, Favourites(catalogue, shop, customer), request, "FavouriteList", "No favourites yet")));
			Map(app, "ListUsuals", (request, http) => WithCustomer(catalogue, shop, http, customer =>
				ProductPage(catalogue, Usuals(catalogue, customer), request, "UsualList", "No usuals yet")));
			Map(app, "DeleteFavourites", (request, http) => WithCustomer(catalogue, shop, http, customer => DeleteFavourites(shop, request, customer)));
			Map(app, "ListLastOrder", (request, http) => WithCustomer(catalogue, shop, http, customer =>
				OrderPage(catalogue, LastOrder(catalogue, shop, customer), request, "LastOrderList", "No orders yet")));
			Map(app, "PreviousOrderListCmd", (request, http) => WithCustomer(catalogue, shop, http, customer =>
				OrderPage(catalogue, customer.Orders.FirstOrDefault(o => o.Id.ToString(CultureInfo.InvariantCulture) == Value(request, "OrderNumber")),
					request, "ListProductsEntity", "No order " + Value(request, "OrderNumber"))));
			Map(app, "GroceryManagerRestOfShelf", (request, http) =>
				ProductPage(catalogue, catalogue.Products.Where(p => p.ShelfId == Value(request, "ShelfId")), request, "ProductList", "No products on " + Value(request, "ShelfId")));
			Map(app, "GroceryManagerClubcardPoints", (request, http) => ClubcardPoints(catalogue, request));
			Map(app, "GroceryManagerGetCollectionPointAddress", (request, http) => CollectionPointAddress(catalogue, request));
			Map(app, "BasketManagerSetBasketSubstitution", (request, http) =>
			{
				lock (shop)
					shop.Substitutions[Shop.SessionOf(http)] = Value(request, "SubstitutionOption");
				return BasketAnswer(catalogue, shop, http, true, null);
			});
			Map(app, "ClearCache", (request, http) => Answer(Success, null, null));
			Map(app, "GetBuyList", (request, http) => BuyListAnswer(catalogue, request));
			Map(app, "ListShoppingLists", (request, http) => WithCustomer(catalogue, shop, http, customer => Answer(Success, null, new Dictionary<string, object>
			{
				["ShoppingListEntityList"] = customer.ShoppingLists.Select(l => new { l.ShoppingListId, l.Name, ItemsCount = l.ProductIds.Count })
			})));
			Map(app, "GetProductsFromShoppingList", (request, http) => WithCustomer(catalogue, shop, http, customer =>
			{
				ShoppingList list = customer.ShoppingLists.FirstOrDefault(l => l.ShoppingListId == Value(request, "ShoppingListId"));
				return ProductPage(catalogue, list == null ? Enumerable.Empty<Product>() : list.ProductIds.Select(id => catalogue.Products.First(p => p.ProductId == id)),
					request, "ShoppingListProducts", "No products on list " + Value(request, "ShoppingListId"));
			}));
		}

		/// <summary>The products the customer has ordered, less those taken off the favourites.</summary>
		static IEnumerable<Product> Favourites(Catalogue catalogue, Shop shop, Customer customer)
		{
			shop.DeletedFavourites.TryGetValue(customer.CustomerId, out HashSet<string> deleted);
			return customer.Orders.SelectMany(o => o.Lines.Keys).Distinct()
				.Where(id => deleted == null || !deleted.Contains(id))
				.Select(id => catalogue.Products.First(p => p.ProductId == id));
		}

		/// <summary>The products the customer buys again and again: two or more in all their orders, most bought first.</summary>
		static IEnumerable<Product> Usuals(Catalogue catalogue, Customer customer)
		{
			return customer.Orders.Where(o => o.Status != "OrderCancelled").SelectMany(o => o.Lines)
				.GroupBy(l => l.Key, l => l.Value)
				.Where(g => g.Sum() >= 2)
				.OrderByDescending(g => g.Sum())
				.Select(g => catalogue.Products.First(p => p.ProductId == g.Key));
		}

		static Dictionary<string, object> DeleteFavourites(Shop shop, JsonObject request, Customer customer)
		{
			if (!shop.DeletedFavourites.TryGetValue(customer.CustomerId, out HashSet<string> deleted))
			{
				deleted = new HashSet<string>();
				shop.DeletedFavourites[customer.CustomerId] = deleted;
			}
			foreach (string id in (Value(request, "BaseProductIds") ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
				deleted.Add(id);
			return Answer(Success, null, null);
		}

		/// <summary>The customer's order whose slot came last, cancelled ones aside.</summary>
		static CustomerOrder LastOrder(Catalogue catalogue, Shop shop, Customer customer)
		{
			return customer.Orders.Where(o => o.Status != "OrderCancelled").OrderByDescending(o => OrderSlotStart(catalogue.Slots, shop, o)).FirstOrDefault();
		}

		/// <summary>The order's products, a page at a time, each with its ordered quantity and unit choice as the basket's lines have them.</summary>
		static Dictionary<string, object> OrderPage(Catalogue catalogue, CustomerOrder order, JsonObject request, string listName, string noResults)
		{
			IEnumerable<Product> products = order == null ? Enumerable.Empty<Product>() : order.Lines.Keys.Select(id => catalogue.Products.First(p => p.ProductId == id));
			return ProductPage(catalogue, products, request, listName, noResults, product =>
			{
				JsonObject item = JsonSerializerNode(ProductJson(catalogue, product));
				item["CustomerUnitChoice"] = "pcs";
				item["InternationalQuantity"] = order.Lines[product.ProductId];
				return item;
			});
		}

		/// <summary>The buy list sent (BuyListId) and its products, each with its shelf as its category.</summary>
		static Dictionary<string, object> BuyListAnswer(Catalogue catalogue, JsonObject request)
		{
			BuyList list = catalogue.BuyLists.FirstOrDefault(b => b.BuyListId == Value(request, "BuyListId"));
			if (list == null)
				return Answer(NoResults, "No buy list " + Value(request, "BuyListId"), null);
			return Answer(Success, null, new Dictionary<string, object>
			{
				["BuyListId"] = list.BuyListId,
				["Name"] = list.Name,
				["Description"] = list.Description,
				["ImageUrl"] = list.ImageUrl,
				["Products"] = list.ProductIds.Select(id => ProductJson(catalogue, catalogue.Products.First(p => p.ProductId == id)))
			});
		}

		static Dictionary<string, object> ClubcardPoints(Catalogue catalogue, JsonObject request)
		{
			Clubcard card = catalogue.Clubcards.FirstOrDefault(c => c.Number == Value(request, "ClubcardNumber")
				&& string.Equals(c.Postcode, (Value(request, "Postcode") ?? string.Empty).Trim(), StringComparison.OrdinalIgnoreCase));
			if (card == null)
				return Answer(InvalidClubcard, "The Clubcard number and postcode do not match", null);
			return Answer(Success, null, new Dictionary<string, object>
			{
				["ClubcardPoints"] = new { ClubcardPoints = card.Points, Value = card.Points * PointValue }
			});
		}

		static Dictionary<string, object> CollectionPointAddress(Catalogue catalogue, JsonObject request)
		{
			CollectionPoint point = catalogue.CollectionPoints.FirstOrDefault(c => c.VirtualStoreID == Value(request, "VirtualStoreId"));
			if (point == null)
				return Answer(NoResults, "No collection point " + Value(request, "VirtualStoreId"), null);
			return Answer(Success, null, new Dictionary<string, object>
			{
				["CollectionPointAddress"] = point.Name + ", " + point.Address,
				["Postcode"] = point.Postcodes.FirstOrDefault()
			});
		}
	}
}
