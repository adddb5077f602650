using System;

namespace Grocery.Common
{
	/// <summary>
	/// The household size (order builder questionnaire).
	/// </summary>
	public enum FamilySizeOptions
	{
		Small,
		Medium,
		Large
	}
}
