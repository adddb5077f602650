// Replacement for the CALNOTOR Thailand store's grocery web API: one POST endpoint per action the app sends, answering from catalogue.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace GroceryApi
{
	public static partial class Program
	{
		public const string DefaultUrl = "http://127.0.0.1:5080";

		/// <summary>Status codes of the answers, as the app reads them.</summary>
		const int Success = 0;
		const int NoResults = 2230;

		static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { PropertyNamingPolicy = null };

		/// <summary>dotnet run --project stubs/GroceryApi [-- --urls http://127.0.0.1:PORT | PORT] [--catalogue FILE]</summary>
		public static void Main(string[] args)
		{
			string url = DefaultUrl;
			string cataloguePath = null;
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--urls" && i + 1 < args.Length)
					url = args[++i];
				else if (args[i] == "--catalogue" && i + 1 < args.Length)
					cataloguePath = args[++i];
				else if (int.TryParse(args[i], out int port))
					url = "http://127.0.0.1:" + port;
			}
			WebApplication app = Build(url, cataloguePath);
			Console.WriteLine("Grocery API replacement listening on " + url);
			app.Run();
		}

		/// <summary>Starts the API on <paramref name="url"/> in this process, with the catalogue file given or its own; dispose the result to stop it.</summary>
		public static WebApplication Start(string url, string cataloguePath = null)
		{
			WebApplication app = Build(url, cataloguePath);
			app.StartAsync().GetAwaiter().GetResult();
			return app;
		}

		static WebApplication Build(string url, string cataloguePath)
		{
			Catalogue catalogue = Catalogue.Load(cataloguePath ?? Path.Combine(AppContext.BaseDirectory, "catalogue.json"));

			WebApplicationBuilder builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
			builder.Logging.ClearProviders();
			builder.WebHost.UseUrls(url);
			WebApplication app = builder.Build();

			Map(app, "GetAppStatus", (request, http) => GetAppStatus(catalogue, request, http));
			Map(app, "GroceryManagerGetAppVersion", (request, http) => GetAppVersion(catalogue));
			Map(app, "GroceryManagerServerDateTime", (request, http) => Answer(Success, null, new Dictionary<string, object>
			{
				["ServerDateTime"] = new { ServerDateTime = DateTime.UtcNow }
			}));
			Map(app, "ListByOfferID", (request, http) => ListByOfferId(catalogue, request));
			MapShopping(app, catalogue);
			return app;
		}

		/// <summary>POST /{action}: the body is the action's param VO as JSON; the answer its response VO as JSON.</summary>
		static void Map(WebApplication app, string action, Func<JsonObject, HttpContext, Dictionary<string, object>> handler)
		{
			app.MapPost("/" + action, async (HttpContext http) =>
			{
				JsonObject request = null;
				try
				{
					request = await JsonNode.ParseAsync(http.Request.Body) as JsonObject;
				}
				catch (JsonException)
				{
				}
				return Results.Json(handler(request ?? new JsonObject(), http), jsonOptions);
			});
		}

		static Dictionary<string, object> Answer(int statusCode, string statusInfo, Dictionary<string, object> data)
		{
			Dictionary<string, object> answer = new Dictionary<string, object>
			{
				["StatusCode"] = statusCode,
				["StatusInfo"] = statusInfo,
				["GMTServerDatetime"] = DateTime.UtcNow
			};
			foreach (var item in data ?? new Dictionary<string, object>())
				answer[item.Key] = item.Value;
			return answer;
		}

		/// <summary>A request property read whatever its case; null when absent.</summary>
		static string Value(JsonObject request, string name)
		{
			var property = request.FirstOrDefault(p => string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase));
			return property.Value == null ? null : property.Value.ToString();
		}

		/// <summary>The app's status for the version it runs (the app sends it in its appversion parameter, a header).</summary>
		static Dictionary<string, object> GetAppStatus(Catalogue catalogue, JsonObject request, HttpContext http)
		{
			AppStatusData data = catalogue.AppStatus;
			string appVersion = (string)http.Request.Headers["appversion"] ?? data.CurrentVersion;

			string status;
			if (data.Unavailable)
				status = "TEMP_UNAVAILABLE";
			else if (CompareVersions(appVersion, data.MinimumVersion) < 0)
				status = "EXPIRED";
			else if (CompareVersions(appVersion, data.CurrentVersion) < 0)
				status = "EXPIRING_SOON";
			else
				status = "LIVE";

			return Answer(Success, null, new Dictionary<string, object>
			{
				["AppStatusEntity"] = new { Status = status, Expiry = status == "EXPIRING_SOON" ? DateTime.UtcNow.Date.AddDays(30) : (DateTime?)null }
			});
		}

		static Dictionary<string, object> GetAppVersion(Catalogue catalogue)
		{
			AppStatusData data = catalogue.AppStatus;
			return Answer(Success, null, new Dictionary<string, object>
			{
				["GetAppVersion"] = new { MinOSVersion = data.MinOSVersion, MaxOSVersion = data.MaxOSVersion, LatestApplicationVersion = data.CurrentVersion }
			});
		}

		/// <summary>The products on the offer whose id is sent (OfferId).</summary>
		static Dictionary<string, object> ListByOfferId(Catalogue catalogue, JsonObject request)
		{
			string offerId = Value(request, "OfferId");
			Offer offer = catalogue.OfferWithId(offerId);
			List<object> products = offer == null ? new List<object>()
				: catalogue.Products.Where(p => p.OfferId == offer.OfferId).Select(p => ProductJson(catalogue, p)).ToList();
			if (products.Count == 0)
				return Answer(NoResults, "No products for offer " + offerId, null);
			return Answer(Success, null, new Dictionary<string, object> { ["Entity"] = products });
		}

		/// <summary>A product as the app's ProductEntity has it.</summary>
		static object ProductJson(Catalogue catalogue, Product product)
		{
			Offer offer = product.OfferId == null ? null : catalogue.OfferWithId(product.OfferId);
			return new
			{
				product.ProductId,
				BaseProductId = product.ProductId,
				product.EANBarcode,
				product.Name,
				Category = catalogue.ShelfName(product.ShelfId),
				ImagePath = "/Groceries/pi/" + product.ProductId + "/IDShot_90x90.jpg",
				LargeImagePath = "/Groceries/pi/" + product.ProductId + "/IDShot_225x225.jpg",
				product.Price,
				PriceDescription = string.Format(CultureInfo.InvariantCulture, "฿{0:0.00}/{1}", product.Price / Size(product), product.UnitType),
				UnitPrice = product.Price / Size(product),
				product.UnitType,
				ProductType = "QuantityOnlyProduct",
				MaximumPurchaseQuantity = 99,
				AddEnabled = true,
				DeleteEnabled = true,
				IsAvailable = true,
				product.IsProductNew,
				IsWhyNotTry = false,
				OfferID = offer?.OfferId,
				OfferPromotion = offer?.Description,
				OfferValidity = offer == null ? null : string.Format("Valid from {0:d MMM yyyy} until {1:d MMM yyyy}", offer.ValidFrom, offer.ValidUntil),
				OfferValidFrom = offer?.ValidFrom ?? DateTime.MinValue,
				OfferValidUntil = offer?.ValidUntil ?? DateTime.MinValue,
				Promotions = offer == null ? null : new[] { new { PromotionId = offer.OfferId, OfferText = offer.Description, StartDate = offer.ValidFrom, EndDate = offer.ValidUntil } }
			};
		}

		/// <summary>How many of its unit type (kg, litre or each) the product holds, from the size in its name ("500g", "1.5L", "330ml x 4", "5 pack"); 1 when it names none.</summary>
		static float Size(Product product)
		{
			if (product.UnitType == "each")
			{
				Match count = Regex.Match(product.Name, @"x (\d+)$|(\d+) pack$");
				return count.Success ? int.Parse(count.Groups[1].Value + count.Groups[2].Value, CultureInfo.InvariantCulture) : 1;
			}
			Match amount = Regex.Match(product.Name, @"(\d+(?:\.\d+)?)(kg|g|L|ml)\b");
			if (!amount.Success)
				return 1;
			float size = float.Parse(amount.Groups[1].Value, CultureInfo.InvariantCulture);
			return amount.Groups[2].Value == "g" || amount.Groups[2].Value == "ml" ? size / 1000 : size;
		}

		/// <summary>Compares dotted version numbers ("7.4.3").</summary>
		static int CompareVersions(string a, string b)
		{
			int[] x = (a ?? "0").Split('.').Select(s => int.TryParse(s, out int n) ? n : 0).ToArray();
			int[] y = (b ?? "0").Split('.').Select(s => int.TryParse(s, out int n) ? n : 0).ToArray();
			for (int i = 0; i < Math.Max(x.Length, y.Length); i++)
			{
				int c = (i < x.Length ? x[i] : 0).CompareTo(i < y.Length ? y[i] : 0);
				if (c != 0)
					return c;
			}
			return 0;
		}
	}
}
