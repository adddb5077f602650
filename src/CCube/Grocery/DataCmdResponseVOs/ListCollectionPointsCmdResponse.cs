using System;
using System.Collections.Generic;

using CCube.Core.DataCmdResponseVOs;
using CCube.Grocery.Entity.Tactical;

namespace CCube.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// The collection points near a postcode.
	/// </summary>
	public class ListCollectionPointsCmdResponse : DataResponse
	{
		public List<CollectionPointEntity> CollectionPointList { get; set; }
	}
}
