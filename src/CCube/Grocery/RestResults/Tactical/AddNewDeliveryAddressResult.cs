using System;
using System.Collections.Generic;

namespace CCube.Grocery.RestResults.Tactical
{
	public class AddNewDeliveryAddressResult
	{
	}
}
