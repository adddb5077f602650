// Stand-in for the store's sign-in and registration web pages (a sign-in service, not rebuilt): plain pages that sign in or register a customer of the catalogue and set the calnotor-sess cookie the app reads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace GroceryApi
{
	public static partial class Program
	{
		const string SessionCookie = "calnotor-sess";

		/// <summary>The pages the app's LoginURL and RegistrationURL settings point at ({culture}: the app's language).</summary>
		static void MapPages(WebApplication app, Catalogue catalogue, Shop shop)
		{
			app.MapGet("/groceries/{culture}/login", (HttpContext http) => SignInPage(catalogue, shop, http));
			app.MapGet("/groceries/{culture}/register/", (HttpContext http) => RegisterPage(catalogue, shop, http));
			app.MapGet("/groceries/{culture}/register/confirmation", () => Page("Thank you for registering", "<p>Your account is ready and you are signed in.</p>"));
			app.MapGet("/groceries/{culture}/register/email-already-registered", () => Page("Email address already registered", "<p>Please sign in with it instead.</p>"));
		}

		/// <summary>Signs in a registered customer (?email=E&amp;password=P) as DoLogin does and sets the session cookie; a wrong email or password shows the page again with its error.</summary>
		static IResult SignInPage(Catalogue catalogue, Shop shop, HttpContext http)
		{
			string email = http.Request.Query["email"];
			string error = string.Empty;
			if (email != null)
			{
				Customer customer = CustomerWithEmail(catalogue, email);
				if (customer != null && customer.Password == http.Request.Query["password"])
				{
					SetSessionCookie(http, NewSession(shop, customer));
					return Page("Signed in", "<p>You are signed in as " + WebUtility.HtmlEncode(customer.Name) + ".</p>");
				}
				error = "<p>The email address or password is not right.</p>";
			}
			return Page("Sign in", error + "<form method=\"get\"><input name=\"email\"> <input name=\"password\" type=\"password\"> <button>Sign in</button></form>"
				+ "<p>Sign in with your email address and password: follow ?email=EMAIL&password=PASSWORD</p>");
		}

		/// <summary>
		/// Registers a new customer (?email=E&amp;password=P&amp;firstName=F&amp;lastName=L), sets the session cookie and goes on to the confirmation page;
		/// an email address already registered goes to the email-already-registered page.
		/// </summary>
		static IResult RegisterPage(Catalogue catalogue, Shop shop, HttpContext http)
		{
			string email = http.Request.Query["email"], password = http.Request.Query["password"];
			string firstName = http.Request.Query["firstName"], lastName = http.Request.Query["lastName"];
			string error = string.Empty;
			if (email != null)
			{
				if (new[] { email, password, firstName, lastName }.All(v => !string.IsNullOrWhiteSpace(v)))
				{
					Customer customer = new Customer { Email = email, Password = password, Name = firstName + " " + lastName,
						Addresses = new List<CustomerAddress>(), Orders = new List<CustomerOrder>(), ShoppingLists = new List<ShoppingList>() };
					lock (shop)
					{
						if (CustomerWithEmail(catalogue, email) != null)
							return Results.Redirect("email-already-registered");
						customer.CustomerId = "C" + (catalogue.Customers.Select(c => int.TryParse(c.CustomerId.Substring(1), out int id) ? id : 0).Max() + 1);
						catalogue.Customers.Add(customer);
					}
					SetSessionCookie(http, NewSession(shop, customer));
					return Results.Redirect("confirmation");
				}
				error = "<p>Please fill in your email address, a password, your first name and your last name.</p>";
			}
			return Page("Register", error + "<form method=\"get\"><input name=\"email\"> <input name=\"password\" type=\"password\"> <input name=\"firstName\"> <input name=\"lastName\"> <button>Register</button></form>"
				+ "<p>Register with your email address, a password and your name: follow ?email=EMAIL&password=PASSWORD&firstName=FIRST&lastName=LAST</p>");
		}

		/// <summary>The calnotor-sess cookie: base64 of the JSON with the session and refresh tokens (CALNOTORCommonWebHelper.GetUserSession reads it).</summary>
		static void SetSessionCookie(HttpContext http, string sessionToken)
		{
			string json = JsonSerializer.Serialize(new Dictionary<string, string> { ["calnotor-session"] = sessionToken, ["calnotor-refresh"] = Guid.NewGuid().ToString("N") });
			// Set as sent, not escaped: base64 is a valid cookie value and the app decodes it as it is.
			http.Response.Headers.Append("Set-Cookie", SessionCookie + "=" + Convert.ToBase64String(Encoding.UTF8.GetBytes(json)) + "; path=/");
		}

		static IResult Page(string title, string body)
		{
			return Results.Content("<html><head><title>" + title + "</title></head><body><h1>" + title + "</h1>" + body + "</body></html>", "text/html; charset=utf-8");
		}
	}
}
