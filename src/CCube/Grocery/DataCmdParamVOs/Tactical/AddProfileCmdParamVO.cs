/*
 * Holds every field of a registration as a string. One sixteen-argument constructor sets them all
 * at once, and every property stays writable afterwards.
 */
using System;
using System.Collections.Generic;

using CCube.Core.DataCmdParamVOs;

namespace CCube.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Registers a new customer.
	/// </summary>
	public class AddProfileCmdParamVO : DataCmdParamVO
	{
		/// <summary>
		/// Each argument is stored as given, with no checks or trimming. An argument passed as null
		/// stays null.
		/// </summary>
		public AddProfileCmdParamVO(string email, string postcode, string clubcard, string title, string firstName, string middleName, string lastName, string houseName, string town, string nickname, string dayTimeNumber, string eveningNumber, string mobileNumber, string password, string securityQuestion, string securityAnswer)
		{
			Email = email;
			// Email, Postcode and Clubcard are the same three values that RegisterCmdParamVO
			// carries.
			Postcode = postcode;
			Clubcard = clubcard;
			Title = title;
			FirstName = firstName;
			MiddleName = middleName;
			LastName = lastName;
			HouseName = houseName;
			Town = town;
			Nickname = nickname;
			DayTimeNumber = dayTimeNumber;
			EveningNumber = eveningNumber;
			MobileNumber = mobileNumber;
			Password = password;
			SecurityQuestion = securityQuestion;
			SecurityAnswer = securityAnswer;
		}

		public string Email { get; set; }

		public string Postcode { get; set; }

		public string Clubcard { get; set; }

		public string Title { get; set; }

		public string FirstName { get; set; }

		public string MiddleName { get; set; }

		public string LastName { get; set; }

		public string HouseName { get; set; }

		public string Town { get; set; }

		public string Nickname { get; set; }

		/// <summary>
		/// DayTimeNumber has a capital T here, unlike DaytimeNumber in
		/// AddNewDeliveryAddressCmdParamVO.
		/// </summary>
		public string DayTimeNumber { get; set; }

		public string EveningNumber { get; set; }

		public string MobileNumber { get; set; }

		public string Password { get; set; }

		public string SecurityQuestion { get; set; }

		public string SecurityAnswer { get; set; }
	}
}
