using System;
using System.Collections.Generic;

namespace CCube.Clubcard.Entity.Tactical
{
	/// <summary>
	/// The customer's Clubcard points and what they are worth.
	/// </summary>
	public class ClubcardPointsEntity
	{
		public int ClubcardPoints { get; set; }

		public float Value { get; set; }
	}
}
