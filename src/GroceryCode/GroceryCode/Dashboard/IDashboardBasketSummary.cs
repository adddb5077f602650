namespace Grocery.Dashboard
{
	/// <summary>
	/// Contains additional information about the basket
	/// </summary>
	public interface IDashboardBasketSummary
	{
		/// <summary>
		/// The total spend, in the form of a string such as £6.08, as required to be displayed for the user
		/// </summary>
		string TotalAsString { get; }

		/// <summary>
		/// Shows the discount savings in the form of a string such as £6.02, as required to be displayed for the user
		/// </summary>		
		string SavingsAsString { get; }

		/// <summary>
		/// The number of items in the basket
		/// </summary>		
		int ItemCount { get; }

		/// <summary>
		/// Loyalty card points gained on this order.
		/// </summary>		
		int ClubcardPoints { get; }

		/// <summary>
		/// Whether or not there are any items held in the basket
		/// </summary>		
		bool IsEmpty { get; }
	}
}
