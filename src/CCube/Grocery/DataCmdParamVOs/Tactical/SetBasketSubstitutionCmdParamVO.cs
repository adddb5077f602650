using System;
using System.Collections.Generic;

using CCube.Core.DataCmdParamVOs;

namespace CCube.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Sets the substitution choice of every basket line.
	/// </summary>
	public class SetBasketSubstitutionCmdParamVO : DataCmdParamVO
	{
		public SetBasketSubstitutionCmdParamVO(BasketSubstitutionOption substitutionOption)
		{
			SubstitutionOption = substitutionOption;
		}

		public BasketSubstitutionOption SubstitutionOption { get; set; }
	}
}
