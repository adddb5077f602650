using System;
using System.Collections.Generic;

namespace CCube.Grocery.Entity.Tactical
{
	/// <summary>
	/// A section of the "just checking" page (unavailable products, missed offers...).
	/// </summary>
	public class JustCheckingSectionEntity
	{
		public string Header { get; set; }

		public string Alert { get; set; }

		public string Description { get; set; }

		public List<JustCheckingProductEntity> Products { get; set; }

		public List<JustCheckingSectionEntity> Subsections { get; set; }
	}
}
