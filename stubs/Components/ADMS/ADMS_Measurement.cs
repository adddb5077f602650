// Stand-in for the ADMS (Omniture AppMeasurement) analytics component: keeps the values set; Track sends nothing.
using System.Collections.Generic;

namespace ADMS
{
	public enum ADMS_AutoTrackOptions
	{
		Lifecycle
	}

	public class ADMS_Measurement
	{
		static readonly ADMS_Measurement shared = new ADMS_Measurement ();
		readonly Dictionary<int, string> eventVars = new Dictionary<int, string> ();
		readonly Dictionary<int, string> props = new Dictionary<int, string> ();

		public static ADMS_Measurement SharedInstance ()
		{
			return shared;
		}

		public string ReportSuiteIDs { get; private set; }
		public string TrackingServer { get; private set; }
		public ADMS_AutoTrackOptions AutoTrackingOptions { get; private set; }
		public string VisitorID { get; set; }
		public string CurrencyCode { get; set; }
		public bool ssl { get; set; }
		public bool DebugLogging { get; set; }
		public string AppState { get; set; }
		public string Events { get; set; }
		public string Products { get; set; }

		public void ConfigureMeasurementWithReportSuiteIDs (string reportSuiteIDs, string trackingServer)
		{
			ReportSuiteIDs = reportSuiteIDs;
			TrackingServer = trackingServer;
		}

		public void SetAutoTrackingOptions (ADMS_AutoTrackOptions options)
		{
			AutoTrackingOptions = options;
		}

		public void SetEventVar (int number, string value)
		{
			eventVars[number] = value;
		}

		public string GetEventVar (int number)
		{
			string value;
			return eventVars.TryGetValue (number, out value) ? value : null;
		}

		public void SetProp (int number, string value)
		{
			props[number] = value;
		}

		/// <summary>Clears the variables of the last hit (eVars, props, events, products, state).</summary>
		public void ClearVars ()
		{
			eventVars.Clear ();
			props.Clear ();
			Events = null;
			Products = null;
			AppState = null;
		}

		/// <summary>Would send the hit with the values set; there is no analytics server, so nothing is sent.</summary>
		public void Track ()
		{
		}
	}
}
