using System;

namespace CCube.Identity.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// How a session token is asked for.
	/// </summary>
	public enum GrantType
	{
		password
	}
}
