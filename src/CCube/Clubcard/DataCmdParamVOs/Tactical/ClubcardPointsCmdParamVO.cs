/*
 * Holds the Clubcard number and postcode sent as JSON for the points action; its name leads
 * ResponseTypes to ClubcardPointsCmdResponse.
 */
using System;
using System.Collections.Generic;

using CCube.Core.DataCmdParamVOs;

namespace CCube.Clubcard.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Reads the points of a Clubcard.
	/// </summary>
	public class ClubcardPointsCmdParamVO : DataCmdParamVO
	{
		public ClubcardPointsCmdParamVO(string clubcardNumber, string postcode)
		{
			ClubcardNumber = clubcardNumber;
			Postcode = postcode;
		}

		public string ClubcardNumber { get; set; }

		public string Postcode { get; set; }
	}
}
