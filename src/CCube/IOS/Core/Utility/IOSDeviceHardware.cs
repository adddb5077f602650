using MonoTouch.UIKit;

namespace CCube.IOS.Core.Utility
{
    /// <summary>
    /// The device's hardware.
    /// </summary>
    public static class IOSDeviceHardware
    {
        /// <summary>
        /// The device's model, e.g. "iPhone".
        /// </summary>
        public static string Version
        {
            get
            {
                return UIDevice.CurrentDevice.Model;
            }
        }
    }
}
