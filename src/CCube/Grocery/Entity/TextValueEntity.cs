using System;
using System.Collections.Generic;

namespace CCube.Grocery.Entity
{
	/// <summary>
	/// A value and the text that shows it.
	/// </summary>
	public class TextValueEntity
	{
		public string Text { get; set; }

		public string Value { get; set; }
	}
}
