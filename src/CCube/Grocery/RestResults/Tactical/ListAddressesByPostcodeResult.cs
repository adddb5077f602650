/*
 * Plain settable data for the addresses found at a postcode: the town, and house names and
 * property types as text-value pairs.
 */
using System;
using System.Collections.Generic;

using CCube.Grocery.Entity;

namespace CCube.Grocery.RestResults.Tactical
{
	/// <summary>
	/// The addresses known at a postcode.
	/// </summary>
	public class ListAddressesByPostcodeResult
	{
		public string PostCode { get; set; }

		public string TownCity { get; set; }

		public List<TextValueEntity> HouseNameList { get; set; }

		public List<TextValueEntity> PropertyTypeList { get; set; }
	}
}
