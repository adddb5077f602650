using System;
using System.Collections.Generic;

namespace CCube.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// How the change of one basket line fared.
	/// </summary>
	public class BasketLineResponse
	{
		/// <summary>
		/// "Success", otherwise the reason it failed.
		/// </summary>
		public string Status { get; set; }
	}
}
