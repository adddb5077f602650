/*
 * Carries the numbers of the orders to cancel as one array.
 */
using System;
using System.Collections.Generic;

using CCube.Core.DataCmdParamVOs;

namespace CCube.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Cancels orders.
	/// </summary>
	public class CancelOrderCmdParamVO : DataCmdParamVO
	{
		/// <summary>
		/// Stores a reference to the caller's array itself, not a copy.
		/// </summary>
		public CancelOrderCmdParamVO(string[] orderNumbers)
		{
			OrderNumbers = orderNumbers;
		}

		public string[] OrderNumbers { get; set; }
	}
}
