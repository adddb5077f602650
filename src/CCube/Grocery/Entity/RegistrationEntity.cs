using System;
using System.Collections.Generic;

namespace CCube.Grocery.Entity
{
	/// <summary>
	/// The choices for the registration form at the customer's postcode.
	/// </summary>
	public class RegistrationEntity
	{
		public string TownCity { get; set; }

		public List<TextValueEntity> TitleList { get; set; }

		public List<TextValueEntity> HouseNameList { get; set; }
	}
}
