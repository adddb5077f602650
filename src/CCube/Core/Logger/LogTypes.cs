using System;

namespace CCube.Core.Logger
{
	/// <summary>
	/// What a log message is about; combinable.
	/// </summary>
	[Flags]
	public enum LogTypes
	{
		Admin = 1 << 0,
		Application = 1 << 1,
		Business = 1 << 2,
		Console = 1 << 3,
		Debug = 1 << 4,
		Error = 1 << 5,
		ErrorOrException = 1 << 6,
		GroceryUI = 1 << 7,
		Identity = 1 << 8,
		Info = 1 << 9,
		InfraCore = 1 << 10,
		Interface = 1 << 11,
		LOGTYPES_BUYLIST = 1 << 12,
		Registration = 1 << 13,
		Service = 1 << 14,
		SlotManager = 1 << 15,
		UI = 1 << 16,
		UIController = 1 << 17,
		UX = 1 << 18,
		CORE_LOG_ERROR = 1 << 19,
		CORE_LOG_UI = 1 << 20,
		eUIActivity = 1 << 21,
		All = ~0
	}

	/// <summary>
	/// How important a log message is, from the least to the most.
	/// </summary>
	public enum LogLevels
	{
		Trace = 10,
		Verbose = 11,
		eVerbose = 12,
		VerboseLogging = 13,
		Debug = 20,
		Normal = 30,
		Standard = 31,
		Information = 32,
		LOGLEVEL_INFO = 33,
		CORE_LOG_INFORMATION = 34,
		Error = 40,
		LOGLEVEL_ERROR = 41,
		Exception = 50,
		Critical = 60
	}
}
