// Stand-in for Xamarin.iOS (MonoTouch.CoreTelephony): the phone network. This machine has no SIM card, so there is no cellular provider.
using MonoTouch.Foundation;

namespace MonoTouch.CoreTelephony
{
	public class CTCarrier : NSObject
	{
		internal CTCarrier (string carrierName) { CarrierName = carrierName; }

		public string CarrierName { get; private set; }
	}

	public class CTTelephonyNetworkInfo : NSObject
	{
		/// <summary>Null: no SIM card, no carrier.</summary>
		public CTCarrier SubscriberCellularProvider { get { return null; } }
	}
}
