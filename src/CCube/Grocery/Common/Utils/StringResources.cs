using System;

namespace CCube.Grocery.Common.Utils
{
	/// <summary>
	/// Fixed names that the web API gives some of the customer's data.
	/// </summary>
	public static class StringResources
	{
		/// <summary>
		/// The name of the Christmas shopping list.
		/// </summary>
		public const string Str_XmasListName = "Christmas List";
	}
}
