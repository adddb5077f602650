// Stand-in for Xamarin.iOS (MonoTouch.UIKit.UIWindow).
using MonoTouch.Foundation;

namespace MonoTouch.UIKit
{
	public class UIWindow : NSObject
	{
	}
}
