/*
 * Holds the fields of an address being entered. It is seeded from a postcode lookup result with
 * the postcode, town, and the choice lists for house name and property type. The caller then fills
 * in the contact numbers, nickname and selections.
 */
using System.Collections.Generic;

using CCube.Grocery.Entity;
using CCube.Grocery.RestResults.Tactical;

namespace Grocery.Common
{
	public class NewAddress
	{
		/// <summary>
		/// With a null result, every property stays null.
		/// </summary>
		public NewAddress (ListAddressesByPostcodeResult postcodeResult)
		{
			if (postcodeResult != null) {
				this.Postcode = postcodeResult.PostCode;
				this.TownCity = postcodeResult.TownCity;
				this.HouseNameList = postcodeResult.HouseNameList;
				this.PropertyTypeList = postcodeResult.PropertyTypeList;
			}
		}
		
		public string Postcode{
			get;
			set;
		}
		
		public string Nickname {
			get;
			set;
		}
				
		public string MobileNumber {
			get;
			set;
		}
		
		public string DayTimeNumber {
			get;
			set;
		}
		
		public string EveningNumber {
			get;
			set;
		}
				
		#region Properties with predefined values
		
		public TextValueEntity SelectedHouseName {
			get;
			set;
		}
		
		public TextValueEntity SelectedPropertyType {
			get;
			set;
		}
		
		public List<TextValueEntity> HouseNameList {
			get;
			set;
		}
		
		public List<TextValueEntity> PropertyTypeList {
			get;
			set;
		}
		
		public string TownCity {
			get;
			set;
		}
		
		#endregion
		
		/// <summary>
		/// Clears every user-entered value and the postcode and town. HouseNameList and
		/// PropertyTypeList are kept, so the same choices remain available.
		/// </summary>
		public void Reset ()
		{
			this.Postcode = null;
			this.Nickname = null;
			this.MobileNumber = null;	 
			this.DayTimeNumber = null;	
			this.EveningNumber = null;
			this.SelectedHouseName = null;
			this.SelectedPropertyType = null;
			this.TownCity = null;
		}
		
	}
}
