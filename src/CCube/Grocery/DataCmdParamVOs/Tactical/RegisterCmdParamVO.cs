using System;
using System.Collections.Generic;

using CCube.Core.DataCmdParamVOs;

namespace CCube.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Checks whether a customer can register, and reads the address choices at the postcode.
	/// </summary>
	public class RegisterCmdParamVO : DataCmdParamVO
	{
		public RegisterCmdParamVO(string email, string postcode, string clubcard)
		{
			Email = email;
			Postcode = postcode;
			Clubcard = clubcard;
		}

		public string Email { get; set; }

		public string Postcode { get; set; }

		public string Clubcard { get; set; }
	}
}
