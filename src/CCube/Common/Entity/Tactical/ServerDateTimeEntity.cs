using System;
using System.Collections.Generic;

namespace CCube.Common.Entity.Tactical
{
	public class ServerDateTimeEntity
	{
	}
}
