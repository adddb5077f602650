using System;
using System.Collections.Generic;

namespace CCube.Grocery.Entity.Tactical
{
	/// <summary>
	/// What the customer should check before checking out, in sections.
	/// </summary>
	public class JustCheckingEntity
	{
		public List<JustCheckingSectionEntity> JustCheckingSections { get; set; }
	}
}
