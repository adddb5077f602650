using System;

namespace Grocery.Common
{
	/// <summary>
	/// The household's spending band (order builder questionnaire).
	/// </summary>
	public enum AffluenceOptions
	{
		A,
		B,
		C,
		D,
		E
	}
}
