/*
 * Launches the iOS app by handing control to UIKit's main loop.
 */
using MonoTouch.Foundation;
using MonoTouch.UIKit;

namespace Grocery.CALNOTOR.Thailand.iOS
{
    public class Application
    {
        static void Main(string[] args)
        {
            // Null keeps the default UIApplication class; the delegate is found by name.
            UIApplication.Main(args, null, "CALNOTORAppDelegate");
        }
    }
}
