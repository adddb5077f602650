using System;

namespace CCube.Core.DataCmdParamVOs
{
	/// <summary>
	/// Base class of the parameters of every action sent through the controller.
	/// Each action has its own derived "XxxCmdParamVO", whose public properties are sent as JSON.
	/// </summary>
	public class DataCmdParamVO
	{
		public DataCmdParamVO()
		{
		}
	}
}
