using System;
using System.Collections.Generic;

using CCube.Core.DataCmdParamVOs;

namespace CCube.Identity.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Signs the customer in: asks for a session token.
	/// </summary>
	public class TokenCmdParamVO : DataCmdParamVO
	{
		public TokenCmdParamVO(GrantType grantType, string username, string password)
		{
			GrantType = grantType;
			Username = username;
			Password = password;
		}

		public GrantType GrantType { get; set; }

		public string Username { get; set; }

		public string Password { get; set; }
	}
}
