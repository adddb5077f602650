using System.Collections.Generic;
using CCube.Grocery.Entity;

namespace Galtatia.Common.Entities
{
	/// <summary>
	/// The details a customer enters while registering, kept by the app delegate from the first registration
	/// screen to the last and sent by the register user provider.
	/// </summary>
	public class RegisterUser
	{
		public RegisterUser ()
		{
			TitleList = new List<TextValueEntity> ();
			HouseList = new List<TextValueEntity> ();
		}

		#region Account
		public string Email { get; set; }

		public string Password { get; set; }

		public string Clubcard { get; set; }
		#endregion

		#region Personal details
		/// <summary>
		/// The title chosen from <see cref="TitleList"/>.
		/// </summary>
		public TextValueEntity TitleInfo { get; set; }

		/// <summary>
		/// The titles the customer can choose from, as the registration check answered them.
		/// </summary>
		public List<TextValueEntity> TitleList { get; set; }

		public string FirstName { get; set; }

		public string LastName { get; set; }
		#endregion

		#region Address
		public string Postcode { get; set; }

		public string Town { get; set; }

		/// <summary>
		/// The house chosen from <see cref="HouseList"/>.
		/// </summary>
		public TextValueEntity StreetInfo { get; set; }

		/// <summary>
		/// The houses at the customer's postcode, as the registration check answered them.
		/// </summary>
		public List<TextValueEntity> HouseList { get; set; }

		public string Nickname { get; set; }
		#endregion

		#region Contact details
		public string MobileNumber { get; set; }

		public string DayTimeNumber { get; set; }

		public string EveningNumber { get; set; }
		#endregion
	}
}
