using System;

namespace CCube.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Whether the store may substitute a line that is out of stock.
	/// </summary>
	public enum SubstitutionOption
	{
		SubstituteProduct = 0,
		Keep = SubstituteProduct,
		DoNotSubsitute = 1,
		no = DoNotSubsitute,
		/// <summary>Substitute, following the note written for the shopper.</summary>
		yes_with_note = 2
	}

	/// <summary>
	/// The substitution choice for every line of the basket at once.
	/// </summary>
	public enum BasketSubstitutionOption
	{
		SubstituteAll,
		SubstituteNone
	}
}
