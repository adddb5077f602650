// Replacement for the CALNOTOR Thailand store's grocery web API: delivery and collection slots, computed from the dates asked for; the session's reserved slot is held until it expires.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace GroceryApi
{
	/// <summary>The store's slots: the hours of its slots (store time), their length and charges, and how long a reservation is held.</summary>
	public class SlotSettings
	{
		public int UtcOffsetHours { get; set; }
		public int FirstHour { get; set; }
		public int LastHour { get; set; }
		public int Hours { get; set; }
		public float DeliveryCharge { get; set; }
		public int EveningFromHour { get; set; }
		public float EveningCharge { get; set; }
		public float CollectionCharge { get; set; }
		/// <summary>A slot can be reserved until this many hours before it starts.</summary>
		public int LeadHours { get; set; }
		public int ReservationMinutes { get; set; }
		/// <summary>An order can be amended until this many hours before its slot.</summary>
		public int AmendCutOffHours { get; set; }
	}

	public class CollectionPoint
	{
		public string VirtualStoreID { get; set; }
		public string Name { get; set; }
		public string Address { get; set; }
		public List<string> Postcodes { get; set; }
	}

	/// <summary>A slot reserved by a session (times in UTC).</summary>
	public class Reservation
	{
		public string ShoppingMethod { get; set; }
		public DateTime Start { get; set; }
		public DateTime End { get; set; }
		public float Charge { get; set; }
		public string LocationId { get; set; }
		public DateTime Expiry { get; set; }
	}

	public static partial class Program
	{
		const int SlotNotAvailable = 2305;
		const string Delivery = "delivery";
		const string Collection = "collection";

		static void MapSlots(WebApplication app, Catalogue catalogue, Shop shop)
		{
			Map(app, "SlotManagerListDeliverySlots", (request, http) => ListSlots(catalogue, shop, request, http, Delivery));
			Map(app, "SlotManagerListCollectionSlots", (request, http) => ListSlots(catalogue, shop, request, http, Collection));
			Map(app, "GroceryManagerReserveDeliverySlot", (request, http) => ReserveSlot(catalogue, shop, request, http, Delivery));
			Map(app, "SlotManagerReserveDeliverySlot", (request, http) => ReserveSlot(catalogue, shop, request, http, Delivery));
			Map(app, "GroceryManagerReserveCollectionSlot", (request, http) => ReserveSlot(catalogue, shop, request, http, Collection));
			Map(app, "SlotManagerReserveCollectionSlot", (request, http) => ReserveSlot(catalogue, shop, request, http, Collection));
			Map(app, "SlotManagerGetChosenSlotInfo", (request, http) => ChosenSlot(catalogue, shop, http));
			Map(app, "GroceryManagerListCollectionPoints", (request, http) => CollectionPoints(catalogue, request));
		}

		/// <summary>The slots of each day from StartDate until EndDate (store dates), with their status for this session.</summary>
		static Dictionary<string, object> ListSlots(Catalogue catalogue, Shop shop, JsonObject request, HttpContext http, string method)
		{
			SlotSettings settings = catalogue.Slots;
			DateTime start = DateValue(request, "StartDate") ?? StoreNow(settings).Date;
			DateTime end = DateValue(request, "EndDate") ?? start.AddDays(7);
			string location = method == Collection ? Value(request, "LocationId") : null;
			if (method == Collection && !catalogue.CollectionPoints.Any(c => c.VirtualStoreID == location))
				return Answer(NoResults, "No collection point " + location, null);

			Reservation reserved = ReservationOf(shop, http);
			List<object> slots = new List<object>();
			for (DateTime day = start.Date; day < end.Date; day = day.AddDays(1))
			{
				foreach (DateTime slotStart in SlotStarts(settings, day))
				{
					DateTime slotEnd = slotStart.AddHours(settings.Hours);
					string status = slotStart < DateTime.UtcNow.AddHours(settings.LeadHours) ? "UnAvailable"
						: reserved != null && reserved.ShoppingMethod == method && reserved.Start == slotStart && reserved.LocationId == location ? "Reserved"
						: "Available";
					slots.Add(new
					{
						SlotId = (method == Delivery ? "D" : "C" + location + "-") + slotStart.ToString("yyyyMMddHH", CultureInfo.InvariantCulture),
						BranchNumber = location ?? "1",
						SlotDateTimeStart = slotStart,
						SlotDateTimeEnd = slotEnd,
						ServiceCharge = Charge(settings, slotStart, method),
						Status = status
					});
				}
			}
			return Answer(Success, null, new Dictionary<string, object>
			{
				[method == Delivery ? "DeliverySlots" : "CollectionSlots"] = slots,
				["WeekRanges"] = new[] { new { StartDate = start.Date, EndDate = end.Date } }
			});
		}

		/// <summary>Reserves the slot starting at SlotStart (UTC) for the session, when it is one of the store's slots and can still be booked.</summary>
		static Dictionary<string, object> ReserveSlot(Catalogue catalogue, Shop shop, JsonObject request, HttpContext http, string method)
		{
			SlotSettings settings = catalogue.Slots;
			DateTime? start = DateValue(request, "SlotStart");
			string location = method == Collection ? Value(request, "LocationId") ?? Value(request, "VirtualStoreId") : null;
			if (start == null || method == Collection && !catalogue.CollectionPoints.Any(c => c.VirtualStoreID == location))
				return Answer(SlotNotAvailable, "No such slot", null);
			DateTime slotStart = DateTime.SpecifyKind(start.Value, DateTimeKind.Utc);
			DateTime storeDay = slotStart.AddHours(settings.UtcOffsetHours).Date;
			if (!SlotStarts(settings, storeDay).Contains(slotStart) || slotStart < DateTime.UtcNow.AddHours(settings.LeadHours))
				return Answer(SlotNotAvailable, "The slot can no longer be booked", null);

			Reservation reservation = new Reservation
			{
				ShoppingMethod = method,
				Start = slotStart,
				End = slotStart.AddHours(settings.Hours),
				Charge = Charge(settings, slotStart, method),
				LocationId = location,
				Expiry = DateTime.UtcNow.AddMinutes(settings.ReservationMinutes)
			};
			lock (shop)
				shop.Reservations[Shop.SessionOf(http)] = reservation;
			return Answer(Success, null, null);
		}

		/// <summary>The session's reserved slot (none once it has expired), with the address it goes to; while amending, the order's slot and its amend cut-off.</summary>
		static Dictionary<string, object> ChosenSlot(Catalogue catalogue, Shop shop, HttpContext http)
		{
			Reservation reserved = ReservationOf(shop, http);
			if (reserved == null)
				return Answer(Success, null, new Dictionary<string, object> { ["InternationalSlotEntity"] = null });

			object address;
			if (reserved.ShoppingMethod == Collection)
			{
				address = new { Name = catalogue.CollectionPoints.First(c => c.VirtualStoreID == reserved.LocationId).Name };
			}
			else
			{
				CustomerAddress delivery = DeliveryAddressOf(catalogue, shop, http);
				address = delivery == null ? null : new { Name = delivery.Nickname, AddressLine1 = delivery.HouseName, AddressLine2 = delivery.TownCity, AddressLine3 = delivery.Postcode };
			}
			return Answer(Success, null, new Dictionary<string, object>
			{
				["InternationalSlotEntity"] = new
				{
					reserved.Start,
					reserved.End,
					ReservationExpiry = reserved.Expiry,
					Status = "Reserved",
					Charge = reserved.Charge,
					reserved.LocationId
				},
				["AddressEntity"] = address,
				["ShoppingMethod"] = reserved.ShoppingMethod,
				["AmendExpiry"] = AmendedOrder(shop, http) != null ? reserved.Expiry : (DateTime?)null
			});
		}

		/// <summary>The collection points that serve the postcode sent (all of them when none is sent).</summary>
		static Dictionary<string, object> CollectionPoints(Catalogue catalogue, JsonObject request)
		{
			string postcode = (Value(request, "Postcode") ?? string.Empty).Trim();
			var points = catalogue.CollectionPoints
				.Where(c => postcode.Length == 0 || c.Postcodes.Contains(postcode))
				.Select(c => new { c.VirtualStoreID, c.Name })
				.ToList();
			if (points.Count == 0)
				return Answer(NoResults, "No collection point serves " + postcode, null);
			return Answer(Success, null, new Dictionary<string, object> { ["CollectionPointList"] = points });
		}

		/// <summary>The UTC start of each slot of a store day.</summary>
		static IEnumerable<DateTime> SlotStarts(SlotSettings settings, DateTime storeDay)
		{
			for (int hour = settings.FirstHour; hour + settings.Hours <= settings.LastHour; hour += settings.Hours)
				yield return DateTime.SpecifyKind(storeDay.Date.AddHours(hour - settings.UtcOffsetHours), DateTimeKind.Utc);
		}

		static float Charge(SlotSettings settings, DateTime slotStart, string method)
		{
			if (method == Collection)
				return settings.CollectionCharge;
			return slotStart.AddHours(settings.UtcOffsetHours).Hour >= settings.EveningFromHour ? settings.EveningCharge : settings.DeliveryCharge;
		}

		static DateTime StoreNow(SlotSettings settings)
		{
			return DateTime.UtcNow.AddHours(settings.UtcOffsetHours);
		}

		/// <summary>The session's reservation while it holds.</summary>
		static Reservation ReservationOf(Shop shop, HttpContext http)
		{
			lock (shop)
			{
				string session = Shop.SessionOf(http);
				if (shop.Reservations.TryGetValue(session, out Reservation reservation) && reservation.Expiry <= DateTime.UtcNow)
				{
					shop.Reservations.Remove(session);
					reservation = null;
				}
				return reservation;
			}
		}

		/// <summary>A date sent in the request (ISO 8601); a time with a zone (Z) is read as UTC.</summary>
		static DateTime? DateValue(JsonObject request, string name)
		{
			string text = Value(request, name);
			if (string.IsNullOrEmpty(text) || !DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out DateTime value))
				return null;
			return value.Kind == DateTimeKind.Local ? value.ToUniversalTime() : value;
		}
	}
}
