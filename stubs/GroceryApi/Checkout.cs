// Stand-in for the CALNOTOR Thailand store's checkout and payment pages (a billing service, not rebuilt), served by the grocery web API replacement:
// the page shows the order the session would place (the session that last listed its basket, as the app does just before it opens the checkout)
// and a pay link, which answers unpaid; only a test's own call (POST /checkout/takepayment) makes it take payment, and then the session's basket
// and slot become a pending order of its customer.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace GroceryApi
{
	public static partial class Program
	{
		const string CheckoutPage = "/checkout/default";
		const string ConfirmationPage = "/checkout/confirmation/";
		const string PayLink = "?pay=now";

		static void MapCheckout(WebApplication app, Catalogue catalogue, Shop shop)
		{
			app.MapGet(CheckoutPage, (HttpContext http) => CheckoutAnswer(catalogue, shop, http));
			app.MapGet(ConfirmationPage, (HttpContext http) => Page("Order confirmation",
				"<p>Thank you: your order " + WebUtility.HtmlEncode(http.Request.Query["orderId"]) + " is placed.</p>"));
			app.MapPost("/checkout/takepayment", () =>
			{
				lock (shop)
					shop.TakesPayment = true;
				return Results.Ok();
			});
		}

		/// <summary>The checkout page: the order the session would place and the pay link; the pay link places it only when payment is taken.</summary>
		static IResult CheckoutAnswer(Catalogue catalogue, Shop shop, HttpContext http)
		{
			// The web view sends no session (the app clears the cookies once signed in): the page is answered as the session that last listed its basket.
			lock (shop)
				http.Request.Headers[Shop.SessionHeader] = shop.CheckoutSession ?? string.Empty;
			Customer customer = CustomerOf(catalogue, shop, http);
			Reservation reserved = ReservationOf(shop, http);
			List<KeyValuePair<string, int>> lines;
			lock (shop)
				lines = shop.Basket(Shop.SessionOf(http)).ToList();
			if (customer == null || reserved == null || lines.Count == 0)
				return Page("Checkout", "<p>There is nothing to pay for: sign in, fill your basket and book a slot first.</p>");

			float total = GuidePrice(catalogue, lines);
			DateTime start = reserved.Start.AddHours(catalogue.Slots.UtcOffsetHours);
			string orderSummary = string.Format(CultureInfo.InvariantCulture, "{0} item(s), guide price ฿{1:0.00}. {2} slot: {3:ddd d MMM yyyy HH:mm} - {4:HH:mm}.",
				lines.Sum(l => l.Value), total, reserved.ShoppingMethod == Collection ? "Collection" : "Delivery", start, start.AddHours(catalogue.Slots.Hours));
			if (!http.Request.Query.ContainsKey("pay"))
				return Page("Checkout", "<p>" + orderSummary + "</p><p><a href=\"" + PayLink + "\">Pay now</a> (follow " + PayLink + ")</p>");

			bool takesPayment;
			lock (shop)
				takesPayment = shop.TakesPayment;
			if (!takesPayment)
				return Page("Checkout", "<p>Payment was not taken: this payment page is a stand-in and answers unpaid. No order was placed.</p><p>" + orderSummary + "</p>");
			return Results.Redirect(ConfirmationPage + "?orderId=" + PlaceOrder(catalogue, shop, http, customer, reserved).Id.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>The session's basket and reserved slot become a pending order of its customer: the basket is emptied and the slot used.</summary>
		static CustomerOrder PlaceOrder(Catalogue catalogue, Shop shop, HttpContext http, Customer customer, Reservation reserved)
		{
			SlotSettings settings = catalogue.Slots;
			DateTime start = reserved.Start.AddHours(settings.UtcOffsetHours);
			string addressId = reserved.ShoppingMethod == Delivery ? DeliveryAddressOf(catalogue, shop, http)?.AddressId : null;
			lock (shop)
			{
				string session = Shop.SessionOf(http);
				Dictionary<string, int> basket = shop.Basket(session);
				CustomerOrder order = new CustomerOrder
				{
					Id = catalogue.Customers.SelectMany(c => c.Orders).Select(o => o.Id).DefaultIfEmpty(100200300).Max() + 1,
					ShoppingMethod = reserved.ShoppingMethod,
					DaysAhead = (start.Date - shop.Started.AddHours(settings.UtcOffsetHours).Date).Days,
					SlotHour = start.Hour,
					Status = "OrderPlaced",
					AddressId = addressId,
					Lines = new Dictionary<string, int>(basket)
				};
				customer.Orders.Add(order);
				basket.Clear();
				shop.Reservations.Remove(session);
				return order;
			}
		}
	}
}
