using System;
using System.Collections.Generic;

using CCube.Core.DataCmdResponseVOs;
using CCube.Clubcard.Entity.Tactical;

namespace CCube.Clubcard.DataCmdResponseVOs
{
	/// <summary>
	/// The points of a Clubcard.
	/// </summary>
	public class ClubcardPointsCmdResponse : DataResponse
	{
		public ClubcardPointsEntity ClubcardPoints { get; set; }
	}
}
