/*
 * Selects collection slots either by virtual store and postcode, or by a date range at a numbered
 * location. Each constructor fills only its own group of properties.
 */
using System;
using System.Collections.Generic;

using CCube.Core.DataCmdParamVOs;

namespace CCube.Grocery.DataCmdParamVOs.Tactical
{
	/// <summary>
	/// Lists the collection slots of a collection point.
	/// </summary>
	public class CollectionSlotCmdParamVO : DataCmdParamVO
	{
		/// <summary>
		/// Leaves StartDate and EndDate null and LocationId zero.
		/// </summary>
		public CollectionSlotCmdParamVO(string virtualStoreId, string postcode)
		{
			VirtualStoreId = virtualStoreId;
			Postcode = postcode;
		}

		/// <summary>
		/// Leaves VirtualStoreId and Postcode null. WeekNumber stays zero under both constructors.
		/// </summary>
		public CollectionSlotCmdParamVO(DateTime startDate, DateTime endDate, int locationId)
		{
			StartDate = startDate;
			EndDate = endDate;
			LocationId = locationId;
		}

		public string VirtualStoreId { get; set; }

		public string Postcode { get; set; }

		/// <summary>
		/// The collection point's store number.
		/// </summary>
		public int LocationId { get; set; }

		public DateTime? StartDate { get; set; }

		public DateTime? EndDate { get; set; }

		public int WeekNumber { get; set; }

		public bool IsDateFormattingRequired { get; set; }
	}
}
