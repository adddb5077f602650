using System;
using System.Collections.Generic;

using CCube.Core.DataCmdParamVOs;

namespace CCube.Identity.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Reads the signed-in customer's profile.
	/// </summary>
	public class GetProfileCmdParamVO : DataCmdParamVO
	{
	}
}
