using System;
using System.Collections.Generic;

using CCube.Core.DataCmdResponseVOs;
using CCube.Grocery.Entity;

namespace CCube.Grocery.DataCmdResponseVOs
{
	/// <summary>
	/// Whether the customer can register, with the choices for the registration form.
	/// </summary>
	public class RegisterCmdResponse : DataResponse
	{
		public RegistrationEntity Registration { get; set; }
	}
}
