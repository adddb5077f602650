// Replacement for the CALNOTOR Thailand store's grocery web API: the shopping actions (departments, shelves, search, product details, special offers, basket), answered from catalogue.json and the session's basket.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace GroceryApi
{
	/// <summary>What the API keeps per session (the X-Session-Token header; requests without one share the guest session):
	/// the basket, the reserved slot, the signed in customer, the chosen delivery address and the order being amended.</summary>
	public class Shop
	{
		public const string SessionHeader = "X-Session-Token";

		readonly Dictionary<string, Dictionary<string, int>> baskets = new Dictionary<string, Dictionary<string, int>>();

		public readonly DateTime Started = DateTime.UtcNow;
		public readonly Dictionary<string, Reservation> Reservations = new Dictionary<string, Reservation>();
		/// <summary>The customer id of each session token given by sign in.</summary>
		public readonly Dictionary<string, string> Sessions = new Dictionary<string, string>();
		public readonly Dictionary<string, string> SelectedAddresses = new Dictionary<string, string>();
		public readonly Dictionary<string, CustomerOrder> Amending = new Dictionary<string, CustomerOrder>();
		/// <summary>The basket a session had before it started amending an order.</summary>
		public readonly Dictionary<string, Dictionary<string, int>> SavedBaskets = new Dictionary<string, Dictionary<string, int>>();
		public readonly Dictionary<string, string> Substitutions = new Dictionary<string, string>();
		/// <summary>The products each customer has taken off their favourites.</summary>
		public readonly Dictionary<string, HashSet<string>> DeletedFavourites = new Dictionary<string, HashSet<string>>();
		/// <summary>Whether the payment page takes payment: only a test's own call (POST /checkout/takepayment) sets it.</summary>
		public bool TakesPayment;
		/// <summary>The session that last listed its basket (the app lists it just before it opens the checkout): the payment page's session.</summary>
		public string CheckoutSession;

		public static string SessionOf(HttpContext http)
		{
			return (string)http.Request.Headers[SessionHeader] ?? string.Empty;
		}

		/// <summary>The session's basket: quantity by product id, in the order the products were added. Lock the shop while using it.</summary>
		public Dictionary<string, int> Basket(string session)
		{
			if (!baskets.TryGetValue(session, out Dictionary<string, int> basket))
			{
				basket = new Dictionary<string, int>();
				baskets[session] = basket;
			}
			return basket;
		}
	}

	public static partial class Program
	{
		const int PageSize = 20;
		const int InvalidData = 2100;
		const int AllDepartmentsFacet = 1;
		/// <summary>The facet categories of the product pages, each also the request property that selects its facets.</summary>
		static readonly string[] FacetCategories = { "Department", "Aisle", "Shelf", "Brand", "Promotion" };

		static void MapShopping(WebApplication app, Catalogue catalogue)
		{
			Shop shop = new Shop();
			Map(app, "GetSuperDepartments", (request, http) => Departments(catalogue));
			Map(app, "ProductList", (request, http) => ProductList(catalogue, request));
			Map(app, "SearchManagerProductSearch", (request, http) => Search(catalogue, request));
			Map(app, "ProductDetails", (request, http) => ProductDetails(catalogue, request));
			Map(app, "ListSpecialOffersMenu", (request, http) => SpecialOffersMenu(catalogue));
			Map(app, "ListProductsBySpecialOffer", (request, http) => ProductsBySpecialOffer(catalogue, request));
			Map(app, "BasketManagerListBasket", (request, http) =>
			{
				lock (shop)
					shop.CheckoutSession = Shop.SessionOf(http);
				return BasketAnswer(catalogue, shop, http, true, null);
			});
			Map(app, "BasketManagerBasketGuide", (request, http) => BasketAnswer(catalogue, shop, http, false, null));
			Map(app, "BasketManagerChangeBasket", (request, http) => ChangeBasket(catalogue, shop, request, http));
			Map(app, "BasketManagerEmptyBasket", (request, http) =>
			{
				lock (shop)
					shop.Basket(Shop.SessionOf(http)).Clear();
				return BasketAnswer(catalogue, shop, http, false, null);
			});
			Map(app, "GroceryManagerBasketSummary", (request, http) => Answer(Success, null, new Dictionary<string, object>
			{
				["BasketId"] = "B-" + Shop.SessionOf(http),
				["ProductCategoryVersionNo"] = "1",
				["InAmendOrderMode"] = AmendedOrder(shop, http) != null
			}));
			MapSlots(app, catalogue, shop);
			MapAccount(app, catalogue, shop);
			MapFavourites(app, catalogue, shop);
			MapCheckout(app, catalogue, shop);
			MapPages(app, catalogue, shop);
		}

		/// <summary>The departments, each with its aisles, each with its shelves (RangeBase: Id, Name, Ranges).</summary>
		static Dictionary<string, object> Departments(Catalogue catalogue)
		{
			var ranges = catalogue.Departments.Select(d => new
			{
				d.Id,
				d.Name,
				Ranges = d.Aisles.Select(a => new
				{
					a.Id,
					a.Name,
					Ranges = a.Shelves.Select(s => new { s.Id, s.Name, Ranges = new object[0] })
				})
			});
			return Answer(Success, null, new Dictionary<string, object> { ["Ranges"] = ranges, ["ProductCategoriesVersion"] = "1" });
		}

		/// <summary>The products of a shelf, aisle or department (CategoryId), a page at a time.</summary>
		static Dictionary<string, object> ProductList(Catalogue catalogue, JsonObject request)
		{
			string categoryId = Value(request, "CategoryId");
			HashSet<string> shelves = new HashSet<string>(catalogue.Departments
				.SelectMany(d => d.Aisles.Select(a => new { Department = d, Aisle = a }))
				.SelectMany(x => x.Aisle.Shelves.Where(s => s.Id == categoryId || x.Aisle.Id == categoryId || x.Department.Id == categoryId))
				.Select(s => s.Id));
			return ProductPage(catalogue, catalogue.Products.Where(p => shelves.Contains(p.ShelfId)), request, "ProductList", "No products on " + categoryId);
		}

		/// <summary>The products whose name holds every word searched for, or whose barcode is the one scanned.</summary>
		static Dictionary<string, object> Search(Catalogue catalogue, JsonObject request)
		{
			string term = (Value(request, "SearchTerm") ?? string.Empty).Trim();
			IEnumerable<Product> found;
			if (string.Equals(Value(request, "IsBarCodeSearch"), "true", StringComparison.OrdinalIgnoreCase))
			{
				found = catalogue.Products.Where(p => p.EANBarcode == term);
			}
			else
			{
				string[] words = term.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				found = words.Length == 0 ? Enumerable.Empty<Product>()
					: catalogue.Products.Where(p => words.All(w => p.Name.Contains(w, StringComparison.OrdinalIgnoreCase)));
			}
			return ProductPage(catalogue, found, request, "ProductList", "No products found for " + term);
		}

		static Dictionary<string, object> ProductDetails(Catalogue catalogue, JsonObject request)
		{
			Product product = catalogue.Products.FirstOrDefault(p => p.ProductId == Value(request, "ProductId"));
			if (product == null)
				return Answer(InvalidData, "No product " + Value(request, "ProductId"), null);
			JsonObject detail = JsonSerializerNode(ProductJson(catalogue, product));
			detail["ExtendedInfoUrl"] = "http://www.calnotor.co.th/groceries/product/details/?id=" + product.ProductId;
			return Answer(Success, null, new Dictionary<string, object> { ["ProductDetail"] = detail });
		}

		/// <summary>The departments that have products on offer, as the Superdepartment facet: FacetId 1 is all departments,
		/// then each department by its place in the catalogue (from 2).</summary>
		static Dictionary<string, object> SpecialOffersMenu(Catalogue catalogue)
		{
			var all = new { FacetId = AllDepartmentsFacet, FacetName = "All departments", BinCount = catalogue.Products.Count(p => p.OfferId != null), IsSelected = false };
			var facets = new[] { all }.Concat(catalogue.Departments
				.Select((d, i) => new { FacetId = i + AllDepartmentsFacet + 1, FacetName = d.Name, BinCount = OfferProducts(catalogue, d).Count(), IsSelected = false }))
				.Where(f => f.BinCount > 0)
				.ToList();
			return Answer(Success, null, new Dictionary<string, object>
			{
				["ListSpecialOffersMenuList"] = facets.Select(f => new { Id = f.FacetId.ToString(CultureInfo.InvariantCulture), Name = f.FacetName }),
				["Facets"] = new[] { new { Category = "Superdepartment", Facets = facets } }
			});
		}

		/// <summary>The products on offer in a department (SuperDepartment, the facet id of the offers menu), or in the whole store (at most Count).</summary>
		static Dictionary<string, object> ProductsBySpecialOffer(Catalogue catalogue, JsonObject request)
		{
			string superDepartment = Value(request, "SuperDepartment");
			IEnumerable<Product> products;
			if (int.TryParse(superDepartment, out int facetId) && facetId != AllDepartmentsFacet)
			{
				Department department = catalogue.Departments.ElementAtOrDefault(facetId - AllDepartmentsFacet - 1);
				products = department == null ? Enumerable.Empty<Product>() : OfferProducts(catalogue, department);
			}
			else
			{
				products = catalogue.Products.Where(p => p.OfferId != null);
				if (int.TryParse(Value(request, "Count"), out int count) && count > 0)
					products = products.Take(count);
			}
			return ProductPage(catalogue, products, request, "ListProductsEntity", "No offers");
		}

		static IEnumerable<Product> OfferProducts(Catalogue catalogue, Department department)
		{
			HashSet<string> shelves = new HashSet<string>(department.Aisles.SelectMany(a => a.Shelves).Select(s => s.Id));
			return catalogue.Products.Where(p => p.OfferId != null && shelves.Contains(p.ShelfId));
		}

		/// <summary>The page asked for (Page, from 1) of the products, under the response's list name, with its page information:
		/// only the products of the facets selected (each category's comma-separated facet ids), in the order asked for (SortBy),
		/// and the facets of all the products, each with its count and whether it is selected; each product as <paramref name="productJson"/> gives it, else as ProductJson.</summary>
		static Dictionary<string, object> ProductPage(Catalogue catalogue, IEnumerable<Product> products, JsonObject request, string listName, string noResults, Func<Product, object> productJson = null)
		{
			List<Product> found = products.ToList();
			Dictionary<Product, List<(string Category, int Id, string Name)>> facetsOf = found.Distinct().ToDictionary(p => p, p => FacetsOf(catalogue, p).ToList());
			var facets = found.SelectMany(p => facetsOf[p]).GroupBy(f => f.Category).Select(category => new
			{
				Category = category.Key,
				Facets = category.GroupBy(f => f.Id).OrderBy(f => f.Key).Select(f => new
				{
					FacetId = f.Key,
					FacetName = f.First().Name,
					BinCount = f.Count(),
					IsSelected = SelectedFacets(request, category.Key).Contains(f.Key.ToString(CultureInfo.InvariantCulture))
				})
			}).ToList();
			List<Product> all = Sorted(found.Where(p => FacetCategories.All(category =>
			{
				string[] selected = SelectedFacets(request, category);
				return selected.Length == 0 || facetsOf[p].Any(f => f.Category == category && selected.Contains(f.Id.ToString(CultureInfo.InvariantCulture)));
			})), Value(request, "SortBy")).ToList();
			if (all.Count == 0)
				return Answer(NoResults, noResults, null);
			int.TryParse(Value(request, "Page"), out int page);
			int pageCount = (all.Count + PageSize - 1) / PageSize;
			page = Math.Min(Math.Max(page, 1), pageCount);
			List<object> onPage = all.Skip((page - 1) * PageSize).Take(PageSize).Select(p => productJson != null ? productJson(p) : ProductJson(catalogue, p)).ToList();
			return Answer(Success, null, new Dictionary<string, object>
			{
				[listName] = onPage,
				["PageInformation"] = new { PageNo = page, PageCount = pageCount, Count = onPage.Count, TotalCount = all.Count },
				["Facets"] = facets
			});
		}

		/// <summary>The products in the order the app's SortOrder asks for: 1 price low to high, 2 high to low, 3 A to Z, 4 Z to A; else as they come.</summary>
		static IEnumerable<Product> Sorted(IEnumerable<Product> products, string sortBy)
		{
			switch (sortBy)
			{
				case "1":
					return products.OrderBy(p => p.Price);
				case "2":
					return products.OrderByDescending(p => p.Price);
				case "3":
					return products.OrderBy(p => p.Name, StringComparer.OrdinalIgnoreCase);
				case "4":
					return products.OrderByDescending(p => p.Name, StringComparer.OrdinalIgnoreCase);
			}
			return products;
		}

		/// <summary>The ids of the facets the request selects in a category (its property of that name).</summary>
		static string[] SelectedFacets(JsonObject request, string category)
		{
			return (Value(request, category) ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
		}

		/// <summary>The facets a product falls under: its department, aisle and shelf, its brand, and Promotion when it is on offer.
		/// A facet's id is its place in the catalogue, from 1 (brands in the order they first come; Promotion has the one facet 1).</summary>
		static IEnumerable<(string Category, int Id, string Name)> FacetsOf(Catalogue catalogue, Product product)
		{
			List<Aisle> aisles = catalogue.Departments.SelectMany(d => d.Aisles).ToList();
			List<Shelf> shelves = aisles.SelectMany(a => a.Shelves).ToList();
			Department department = catalogue.Departments.First(d => d.Aisles.Any(a => a.Shelves.Any(s => s.Id == product.ShelfId)));
			Aisle aisle = aisles.First(a => a.Shelves.Any(s => s.Id == product.ShelfId));
			Shelf shelf = shelves.First(s => s.Id == product.ShelfId);
			yield return ("Department", catalogue.Departments.IndexOf(department) + 1, department.Name);
			yield return ("Aisle", aisles.IndexOf(aisle) + 1, aisle.Name);
			yield return ("Shelf", shelves.IndexOf(shelf) + 1, shelf.Name);
			if (product.Brand != null)
				yield return ("Brand", catalogue.Products.Select(p => p.Brand).Where(b => b != null).Distinct().ToList().IndexOf(product.Brand) + 1, product.Brand);
			if (product.OfferId != null)
				yield return ("Promotion", 1, "Offers");
		}

		/// <summary>Sets the quantity of each line sent (RequestedQuantity, 0 removes it; or ProductId and Quantity); answers the basket and a status per line.</summary>
		static Dictionary<string, object> ChangeBasket(Catalogue catalogue, Shop shop, JsonObject request, HttpContext http)
		{
			List<(string ProductId, int Quantity)> changes = new List<(string, int)>();
			if (request["BasketLineItems"] is JsonArray lines)
			{
				foreach (JsonObject line in lines.OfType<JsonObject>())
				{
					float.TryParse(Value(line, "RequestedQuantity"), NumberStyles.Float, CultureInfo.InvariantCulture, out float requested);
					changes.Add((Value(line, "ProductId"), (int)Math.Round(requested)));
				}
			}
			else if (Value(request, "ProductId") != null)
			{
				int.TryParse(Value(request, "Quantity"), out int quantity);
				changes.Add((Value(request, "ProductId"), quantity));
			}

			List<object> responses = new List<object>();
			lock (shop)
			{
				Dictionary<string, int> basket = shop.Basket(Shop.SessionOf(http));
				foreach (var change in changes)
				{
					if (!catalogue.Products.Any(p => p.ProductId == change.ProductId))
					{
						responses.Add(new { Status = "Failed: no product " + change.ProductId });
						continue;
					}
					if (change.Quantity <= 0)
						basket.Remove(change.ProductId);
					else
						basket[change.ProductId] = Math.Min(change.Quantity, 99);
					responses.Add(new { Status = "Success" });
				}
			}
			return BasketAnswer(catalogue, shop, http, true, responses);
		}

		/// <summary>The session's basket: its totals (BasketEntity) and, with <paramref name="withLines"/>, its lines.</summary>
		static Dictionary<string, object> BasketAnswer(Catalogue catalogue, Shop shop, HttpContext http, bool withLines, List<object> responses)
		{
			List<KeyValuePair<string, int>> lines;
			lock (shop)
				lines = shop.Basket(Shop.SessionOf(http)).ToList();
			CustomerOrder amended = AmendedOrder(shop, http);
			Reservation reserved = ReservationOf(shop, http);

			float total = 0, savings = 0;
			List<object> items = new List<object>();
			foreach (var line in lines)
			{
				Product product = catalogue.Products.First(p => p.ProductId == line.Key);
				float linePrice = product.Price * line.Value;
				float lineSaving = Saving(catalogue, product, line.Value);
				total += linePrice - lineSaving;
				savings += lineSaving;
				JsonObject item = JsonSerializerNode(ProductJson(catalogue, product));
				item["CustomerUnitChoice"] = "pcs";
				item["InternationalQuantity"] = line.Value;
				item["BasketLineQuantity"] = line.Value;
				item["BasketLineGuidePrice"] = linePrice - lineSaving;
				item["BasketLinePromoMessage"] = lineSaving > 0 ? string.Format(CultureInfo.InvariantCulture, "You save ฿{0:0.00}", lineSaving) : null;
				item["IsForSale"] = true;
				// An offer the line's quantity saves nothing on yet (one bottle of "Buy 2 for 99 Baht") is missed.
				foreach (JsonObject promotion in (item["Promotions"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
					promotion["MissedPromotion"] = lineSaving == 0;
				items.Add(item);
			}
			bool underMinimum = lines.Count > 0 && total < catalogue.MinimumBasketValue;

			Dictionary<string, object> data = new Dictionary<string, object>
			{
				["BasketEntity"] = new
				{
					ItemsCount = lines.Count,
					TotalItemsCount = lines.Sum(l => l.Value),
					BasketGuidePrice = total,
					BasketGuideMultiBuySavings = savings,
					InAmendOrderMode = amended != null,
					AmendOrderId = amended?.Id.ToString(CultureInfo.InvariantCulture),
					BasketSurchargeMsg = underMinimum ? string.Format(CultureInfo.InvariantCulture, "A surcharge applies to baskets under ฿{0:0.00}", catalogue.MinimumBasketValue) : null,
					BasketSurchargeHelpMsg = underMinimum ? string.Format(CultureInfo.InvariantCulture,
						"Baskets under the minimum basket value of ฿{0:0.00} carry a surcharge, added at checkout. Fill your basket up to ฿{0:0.00} to avoid it.", catalogue.MinimumBasketValue) : null,
					Slot = reserved == null ? null : new { reserved.Start, reserved.End, Status = "Reserved" }
				}
			};
			if (withLines)
			{
				data["BasketLineItems"] = items;
				data["BasketGuideMultiBuySavings"] = savings;
				data["BasketTotalClubcardPoints"] = (int)total;
			}
			if (responses != null)
				data["Responses"] = responses;
			return Answer(Success, null, data);
		}

		static CustomerOrder AmendedOrder(Shop shop, HttpContext http)
		{
			lock (shop)
				return shop.Amending.TryGetValue(Shop.SessionOf(http), out CustomerOrder order) ? order : null;
		}

		/// <summary>What the lines (product id, quantity) cost with their offers' savings taken off, as the basket's guide price.</summary>
		static float GuidePrice(Catalogue catalogue, IEnumerable<KeyValuePair<string, int>> lines)
		{
			return lines.Sum(l =>
			{
				Product product = catalogue.Products.First(p => p.ProductId == l.Key);
				return product.Price * l.Value - Saving(catalogue, product, l.Value);
			});
		}

		/// <summary>What the product's offer saves on a quantity: "Buy N for P Baht", "Buy N get M free" or "Save N%".</summary>
		static float Saving(Catalogue catalogue, Product product, int quantity)
		{
			Offer offer = product.OfferId == null ? null : catalogue.OfferWithId(product.OfferId);
			if (offer == null)
				return 0;
			Match multiBuy = Regex.Match(offer.Description, @"Buy (\d+) for (\d+(?:\.\d+)?)");
			if (multiBuy.Success)
			{
				int count = int.Parse(multiBuy.Groups[1].Value, CultureInfo.InvariantCulture);
				float price = float.Parse(multiBuy.Groups[2].Value, CultureInfo.InvariantCulture);
				return Math.Max(0, (quantity / count) * (count * product.Price - price));
			}
			Match free = Regex.Match(offer.Description, @"Buy (\d+) get (\d+) free");
			if (free.Success)
			{
				int paid = int.Parse(free.Groups[1].Value, CultureInfo.InvariantCulture), freeCount = int.Parse(free.Groups[2].Value, CultureInfo.InvariantCulture);
				return (quantity / (paid + freeCount)) * freeCount * product.Price;
			}
			Match percent = Regex.Match(offer.Description, @"Save (\d+)%");
			if (percent.Success)
				return product.Price * quantity * int.Parse(percent.Groups[1].Value, CultureInfo.InvariantCulture) / 100f;
			return 0;
		}

		static JsonObject JsonSerializerNode(object value)
		{
			return (JsonObject)System.Text.Json.JsonSerializer.SerializeToNode(value, jsonOptions);
		}
	}
}
