using MonoTouch.AVFoundation;

namespace CCube.IOS.Core
{
    /// <summary>
    /// What the device can do.
    /// </summary>
    public static class DeviceUtility
    {
        /// <summary>
        /// Whether the device has a camera (to scan barcodes with).
        /// </summary>
        public static bool IsCameraAvailable()
        {
            return AVCaptureDevice.DefaultDeviceWithMediaType(AVMediaType.Video) != null;
        }
    }
}
