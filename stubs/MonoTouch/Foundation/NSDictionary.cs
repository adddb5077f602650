// Stand-in for Xamarin.iOS (MonoTouch.Foundation.NSDictionary).
using System.Collections.Generic;

namespace MonoTouch.Foundation
{
	public class NSDictionary : NSObject
	{
		protected readonly Dictionary<object, object> items = new Dictionary<object, object> ();
	}
}
