using System;

namespace Grocery.Common
{
	/// <summary>
	/// Whether the household has a baby (order builder questionnaire).
	/// </summary>
	public enum Baby
	{
		None,
		Yes
	}
}
