/*
 * Carries the signed-in customer's profile as three parts: the ID and name, the email and the
 * address ID. Each part stays null until it is set.
 */
using System;
using System.Collections.Generic;

using CCube.Core.DataCmdResponseVOs;
using CCube.Identity.Entity.Tactical;

namespace CCube.Identity.DataCmdResponseVOs.Tactical
{
	/// <summary>
	/// The signed-in customer's profile.
	/// </summary>
	public class GetProfileCmdResponse : DataResponse
	{
		public GetProfileEntity GetProfile { get; set; }

		public CustomerProfileEntity CustomerProfile { get; set; }

		public AddressProfileEntity AddressProfile { get; set; }
	}
}
