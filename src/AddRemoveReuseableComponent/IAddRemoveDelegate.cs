using System;

namespace AddRemoveReuseableComponent
{
	/// <summary>
	/// Told when the customer touches the add or remove button of an <see cref="AddRemoveReusableComponent"/>.
	/// </summary>
	public interface IAddRemoveDelegate
	{
		void AddButtonPressed();
		void RemoveButtonPressed();
	}
}
