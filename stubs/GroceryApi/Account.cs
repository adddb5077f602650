// Replacement for the CALNOTOR Thailand store's grocery web API: the customers (sign in, profile, delivery addresses) and their orders (list, cancel, amend), kept in the data read from catalogue.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace GroceryApi
{
	public class CustomerAddress
	{
		public string AddressId { get; set; }
		public string Nickname { get; set; }
		public string HouseName { get; set; }
		public string PropertyType { get; set; }
		public string Postcode { get; set; }
		public string TownCity { get; set; }
	}

	/// <summary>An order placed on the store's payment pages: its slot (DaysAhead days after the API starts, at SlotHour store time) and its lines.</summary>
	public class CustomerOrder
	{
		public long Id { get; set; }
		public string ShoppingMethod { get; set; }
		public int DaysAhead { get; set; }
		public int SlotHour { get; set; }
		/// <summary>"OrderPlaced" or "OrderCancelled".</summary>
		public string Status { get; set; }
		public string AddressId { get; set; }
		public Dictionary<string, int> Lines { get; set; }
	}

	public class Customer
	{
		public string CustomerId { get; set; }
		public string Email { get; set; }
		public string Password { get; set; }
		public string Name { get; set; }
		public List<CustomerAddress> Addresses { get; set; }
		public List<CustomerOrder> Orders { get; set; }
		public List<ShoppingList> ShoppingLists { get; set; }
	}

	public class ShoppingList
	{
		public string ShoppingListId { get; set; }
		public string Name { get; set; }
		public List<string> ProductIds { get; set; }
	}

	public class DeliveryArea
	{
		public string Postcode { get; set; }
		public string TownCity { get; set; }
		public List<string> HouseNames { get; set; }
	}

	public static partial class Program
	{
		const int InvalidLogin = 2130;
		const int UnknownSession = 3010;
		const int OrderCannotBeCancelled = 2285;
		const int AmendCutOffPeriodExpired = 2260;

		static void MapAccount(WebApplication app, Catalogue catalogue, Shop shop)
		{
			Map(app, "DoLogin", (request, http) => SignIn(catalogue, shop, request));
			Map(app, "GroceryManagerGetUserProfile", (request, http) => Profile(catalogue, shop, http));
			Map(app, "GroceryManagerListDeliveryAddresses", (request, http) => WithCustomer(catalogue, shop, http, customer => DeliveryAddresses(catalogue, shop, http, customer)));
			Map(app, "AddressManagerDefaultDeliveryAddress", (request, http) => WithCustomer(catalogue, shop, http, customer => DefaultAddress(catalogue, shop, http)));
			Map(app, "AddressManagerChangeAddress", (request, http) => WithCustomer(catalogue, shop, http, customer => ChangeAddress(catalogue, shop, request, http, customer)));
			Map(app, "GroceryManagerListAddressesByPostcode", (request, http) => AddressesByPostcode(catalogue, request));
			Map(app, "GroceryManagerAddNewDeliveryAddress", (request, http) => WithCustomer(catalogue, shop, http, customer => AddAddress(catalogue, shop, request, customer)));
			Map(app, "listPendingOrderCmdRequest", (request, http) => WithCustomer(catalogue, shop, http, customer => Orders(catalogue, shop, customer)));
			Map(app, "GroceryManagerCancelOrder", (request, http) => WithCustomer(catalogue, shop, http, customer => CancelOrders(catalogue, shop, request, customer)));
			Map(app, "GroceryManagerAmendOrder", (request, http) => WithCustomer(catalogue, shop, http, customer => AmendOrder(catalogue, shop, request, http, customer)));
			Map(app, "GroceryManagerSaveAmendOrder", (request, http) => WithCustomer(catalogue, shop, http, customer => EndAmend(shop, http, customer, true)));
			Map(app, "GroceryManagerCancelAmendOrder", (request, http) => WithCustomer(catalogue, shop, http, customer => EndAmend(shop, http, customer, false)));
		}

		/// <summary>Any registered email with its password gets a new session token.</summary>
		static Dictionary<string, object> SignIn(Catalogue catalogue, Shop shop, JsonObject request)
		{
			Customer customer = CustomerWithEmail(catalogue, Value(request, "Username"));
			if (customer == null || customer.Password != Value(request, "Password"))
				return Answer(InvalidLogin, "The email address or password is not right", null);
			return Answer(Success, null, new Dictionary<string, object> { ["SessionToken"] = NewSession(shop, customer), ["RefreshToken"] = Guid.NewGuid().ToString("N") });
		}

		static Customer CustomerWithEmail(Catalogue catalogue, string email)
		{
			return catalogue.Customers.FirstOrDefault(c => string.Equals(c.Email, email, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>A new session token, signed in as <paramref name="customer"/>.</summary>
		static string NewSession(Shop shop, Customer customer)
		{
			string token = Guid.NewGuid().ToString("N");
			lock (shop)
				shop.Sessions[token] = customer.CustomerId;
			return token;
		}

		static Dictionary<string, object> Profile(Catalogue catalogue, Shop shop, HttpContext http)
		{
			return WithCustomer(catalogue, shop, http, customer => Answer(Success, null, new Dictionary<string, object>
			{
				["GetProfile"] = new { customer.CustomerId, CustomerName = customer.Name },
				["CustomerProfile"] = new { customer.Email },
				["AddressProfile"] = new { DeliveryAddressOf(catalogue, shop, http)?.AddressId }
			}));
		}

		/// <summary>Answers for the session's customer; status 3010 when the session is no one's.</summary>
		static Dictionary<string, object> WithCustomer(Catalogue catalogue, Shop shop, HttpContext http, Func<Customer, Dictionary<string, object>> answer)
		{
			Customer customer = CustomerOf(catalogue, shop, http);
			if (customer == null)
				return Answer(UnknownSession, "Not signed in", null);
			lock (shop)
				return answer(customer);
		}

		static Customer CustomerOf(Catalogue catalogue, Shop shop, HttpContext http)
		{
			lock (shop)
			{
				if (!shop.Sessions.TryGetValue(Shop.SessionOf(http), out string customerId))
					return null;
				return catalogue.Customers.First(c => c.CustomerId == customerId);
			}
		}

		/// <summary>The address the session's orders go to: the one chosen, else the customer's first.</summary>
		static CustomerAddress DeliveryAddressOf(Catalogue catalogue, Shop shop, HttpContext http)
		{
			Customer customer = CustomerOf(catalogue, shop, http);
			if (customer == null)
				return null;
			lock (shop)
			{
				shop.SelectedAddresses.TryGetValue(Shop.SessionOf(http), out string addressId);
				return customer.Addresses.FirstOrDefault(a => a.AddressId == addressId) ?? customer.Addresses.FirstOrDefault();
			}
		}

		static Dictionary<string, object> DeliveryAddresses(Catalogue catalogue, Shop shop, HttpContext http, Customer customer)
		{
			string selected = DeliveryAddressOf(catalogue, shop, http)?.AddressId;
			return Answer(Success, null, new Dictionary<string, object>
			{
				["DeliveryAddressList"] = customer.Addresses.Select(a => new
				{
					AddressID = a.AddressId,
					a.Nickname,
					a.Postcode,
					SelectedForCustomer = a.AddressId == selected ? "true" : "false"
				})
			});
		}

		static Dictionary<string, object> DefaultAddress(Catalogue catalogue, Shop shop, HttpContext http)
		{
			CustomerAddress address = DeliveryAddressOf(catalogue, shop, http);
			if (address == null)
				return Answer(NoResults, "No delivery address", null);
			CollectionPoint point = catalogue.CollectionPoints.FirstOrDefault(c => c.Postcodes.Contains(address.Postcode));
			return Answer(Success, null, new Dictionary<string, object>
			{
				["Result"] = new
				{
					address.Nickname,
					address.Postcode,
					VirtualStoreID = point?.VirtualStoreID,
					IsClickAndCollect = false,
					ClickAndCollectAvailable = point != null ? "true" : "false"
				}
			});
		}

		static Dictionary<string, object> ChangeAddress(Catalogue catalogue, Shop shop, JsonObject request, HttpContext http, Customer customer)
		{
			CustomerAddress address = customer.Addresses.FirstOrDefault(a => a.AddressId == Value(request, "AddressId"));
			if (address == null)
				return Answer(NoResults, "No address " + Value(request, "AddressId"), null);
			shop.SelectedAddresses[Shop.SessionOf(http)] = address.AddressId;
			return Answer(Success, null, new Dictionary<string, object>
			{
				["ClickAndCollectAvailable"] = catalogue.CollectionPoints.Any(c => c.Postcodes.Contains(address.Postcode)) ? "true" : "false"
			});
		}

		/// <summary>The houses and the property types of a postcode the store delivers to.</summary>
		static Dictionary<string, object> AddressesByPostcode(Catalogue catalogue, JsonObject request)
		{
			string postcode = (Value(request, "Postcode") ?? string.Empty).Trim();
			DeliveryArea area = catalogue.DeliveryAreas.FirstOrDefault(a => a.Postcode == postcode);
			if (area == null)
				return Answer(NoResults, "We do not deliver to " + postcode + " yet", null);
			return Answer(Success, null, new Dictionary<string, object>
			{
				["Response"] = new
				{
					PostCode = area.Postcode,
					area.TownCity,
					HouseNameList = area.HouseNames.Select(h => new { Text = h, Value = h }),
					PropertyTypeList = catalogue.PropertyTypes.Select(p => new { Text = p, Value = p })
				}
			});
		}

		static Dictionary<string, object> AddAddress(Catalogue catalogue, Shop shop, JsonObject request, Customer customer)
		{
			string postcode = (Value(request, "Postcode") ?? string.Empty).Trim();
			DeliveryArea area = catalogue.DeliveryAreas.FirstOrDefault(a => a.Postcode == postcode);
			string nickname = Value(request, "Nickname");
			if (area == null || string.IsNullOrWhiteSpace(nickname) || string.IsNullOrWhiteSpace(Value(request, "HouseName")))
				return Answer(InvalidData, "The address is not complete", null);
			int next = catalogue.Customers.SelectMany(c => c.Addresses).Select(a => int.TryParse(a.AddressId, out int id) ? id : 0).DefaultIfEmpty().Max() + 1;
			customer.Addresses.Add(new CustomerAddress
			{
				AddressId = next.ToString(CultureInfo.InvariantCulture),
				Nickname = nickname,
				HouseName = Value(request, "HouseName"),
				PropertyType = Value(request, "PropertyType"),
				Postcode = postcode,
				TownCity = area.TownCity
			});
			return Answer(Success, null, new Dictionary<string, object>
			{
				["AddNewDeliveryAddressApiResult"] = new
				{
					Nickname = nickname,
					Postcode = postcode,
					ClickAndCollectAvailable = catalogue.CollectionPoints.Any(c => c.Postcodes.Contains(postcode)) ? "true" : "false"
				}
			});
		}

		/// <summary>The customer's orders: their slot, status, address and price (offers applied, as in the basket).</summary>
		static Dictionary<string, object> Orders(Catalogue catalogue, Shop shop, Customer customer)
		{
			SlotSettings settings = catalogue.Slots;
			var orders = customer.Orders.Select(o =>
			{
				DateTime start = OrderSlotStart(settings, shop, o);
				CustomerAddress address = customer.Addresses.FirstOrDefault(a => a.AddressId == o.AddressId);
				float price = GuidePrice(catalogue, o.Lines);
				return new
				{
					o.Id,
					FormattedOrderId = o.Id.ToString(CultureInfo.InvariantCulture),
					o.Status,
					o.ShoppingMethod,
					Slot = new { Start = start, End = start.AddHours(settings.Hours), Status = "Booked" },
					AmendExpiryTimeStamp = start.AddHours(-settings.AmendCutOffHours),
					Address = address == null ? null : new { Name = address.Nickname, AddressLine1 = address.HouseName, AddressLine2 = address.TownCity, AddressLine3 = address.Postcode },
					TotalPrice = price.ToString("0.00", CultureInfo.InvariantCulture),
					GuidePrice = string.Format(CultureInfo.InvariantCulture, "฿{0:0.00}", price)
				};
			}).ToList();
			return Answer(Success, null, new Dictionary<string, object> { ["PendingOrders"] = orders });
		}

		static DateTime OrderSlotStart(SlotSettings settings, Shop shop, CustomerOrder order)
		{
			DateTime storeDay = shop.Started.AddHours(settings.UtcOffsetHours).Date.AddDays(order.DaysAhead);
			return DateTime.SpecifyKind(storeDay.AddHours(order.SlotHour - settings.UtcOffsetHours), DateTimeKind.Utc);
		}

		/// <summary>Cancels the orders sent (OrderNumbers) while they can still be changed.</summary>
		static Dictionary<string, object> CancelOrders(Catalogue catalogue, Shop shop, JsonObject request, Customer customer)
		{
			List<string> numbers = (request["OrderNumbers"] as JsonArray)?.Select(n => n?.ToString()).ToList() ?? new List<string>();
			List<CustomerOrder> orders = customer.Orders.Where(o => numbers.Contains(o.Id.ToString(CultureInfo.InvariantCulture))).ToList();
			if (orders.Count == 0 || orders.Any(o => o.Status == "OrderCancelled" || !CanChange(catalogue.Slots, shop, o)))
				return Answer(OrderCannotBeCancelled, "The order can no longer be cancelled", null);
			foreach (CustomerOrder order in orders)
				order.Status = "OrderCancelled";
			return Answer(Success, null, null);
		}

		static bool CanChange(SlotSettings settings, Shop shop, CustomerOrder order)
		{
			return OrderSlotStart(settings, shop, order).AddHours(-settings.AmendCutOffHours) > DateTime.UtcNow;
		}

		/// <summary>Starts amending an order: the session's basket becomes the order's lines (the basket before is kept, to come back when the amend ends)
		/// and its reserved slot the order's slot, held until the amend cut-off.</summary>
		static Dictionary<string, object> AmendOrder(Catalogue catalogue, Shop shop, JsonObject request, HttpContext http, Customer customer)
		{
			CustomerOrder order = customer.Orders.FirstOrDefault(o => o.Id.ToString(CultureInfo.InvariantCulture) == Value(request, "OrderNumber"));
			if (order == null || order.Status == "OrderCancelled" || !CanChange(catalogue.Slots, shop, order))
				return Answer(AmendCutOffPeriodExpired, "The order can no longer be amended", null);
			string session = Shop.SessionOf(http);
			Dictionary<string, int> basket = shop.Basket(session);
			if (!shop.Amending.ContainsKey(session))
				shop.SavedBaskets[session] = new Dictionary<string, int>(basket);
			shop.Amending[session] = order;
			DateTime start = OrderSlotStart(catalogue.Slots, shop, order);
			string method = order.ShoppingMethod == Delivery ? Delivery : Collection;
			shop.Reservations[session] = new Reservation
			{
				ShoppingMethod = method,
				Start = start,
				End = start.AddHours(catalogue.Slots.Hours),
				Charge = Charge(catalogue.Slots, start, method),
				Expiry = start.AddHours(-catalogue.Slots.AmendCutOffHours)
			};
			basket.Clear();
			foreach (var line in order.Lines)
				basket[line.Key] = line.Value;
			return Answer(Success, null, new Dictionary<string, object> { ["BasketSurchargeMsg"] = null, ["BasketSurchargeHelpMsg"] = null });
		}

		/// <summary>Ends the amend: saving writes the basket into the order; either way the order's slot is let go and the basket from before comes back.</summary>
		static Dictionary<string, object> EndAmend(Shop shop, HttpContext http, Customer customer, bool save)
		{
			string session = Shop.SessionOf(http);
			if (!shop.Amending.TryGetValue(session, out CustomerOrder order))
				return Answer(AmendCutOffPeriodExpired, "No order is being amended", null);
			Dictionary<string, int> basket = shop.Basket(session);
			if (save)
				order.Lines = new Dictionary<string, int>(basket);
			basket.Clear();
			foreach (var line in shop.SavedBaskets[session])
				basket[line.Key] = line.Value;
			shop.Reservations.Remove(session);
			shop.Amending.Remove(session);
			shop.SavedBaskets.Remove(session);
			return Answer(Success, null, null);
		}
	}
}
