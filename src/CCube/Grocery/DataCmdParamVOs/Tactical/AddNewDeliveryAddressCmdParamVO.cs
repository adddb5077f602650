/*
 * Carries the fields of a new delivery address as settable strings. The two constructors differ
 * only in whether a mobile number is given.
 */
using System;
using System.Collections.Generic;

using CCube.Core.DataCmdParamVOs;

namespace CCube.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Adds a delivery address to the customer's addresses.
	/// </summary>
	public class AddNewDeliveryAddressCmdParamVO : DataCmdParamVO
	{
		/// <summary>
		/// Leaves MobileNumber null. It can still be set afterwards through the property.
		/// </summary>
		public AddNewDeliveryAddressCmdParamVO(string postcode, string nickname, string houseName, string propertyType, string daytimeNumber, string eveningNumber)
		{
			Postcode = postcode;
			Nickname = nickname;
			HouseName = houseName;
			PropertyType = propertyType;
			DaytimeNumber = daytimeNumber;
			EveningNumber = eveningNumber;
		}

		/// <summary>
		/// Same as the six-argument form, but also fills in MobileNumber.
		/// </summary>
		public AddNewDeliveryAddressCmdParamVO(string postcode, string nickname, string houseName, string propertyType, string daytimeNumber, string eveningNumber, string mobileNumber)
		{
			Postcode = postcode;
			Nickname = nickname;
			HouseName = houseName;
			PropertyType = propertyType;
			DaytimeNumber = daytimeNumber;
			EveningNumber = eveningNumber;
			MobileNumber = mobileNumber;
		}

		public string Postcode { get; set; }

		public string Nickname { get; set; }

		public string HouseName { get; set; }

		public string PropertyType { get; set; }

		public string DaytimeNumber { get; set; }

		public string EveningNumber { get; set; }

		public string MobileNumber { get; set; }
	}
}
