// Stand-in for Xamarin.iOS (MonoTouch.AVFoundation): the capture device. The stand-in camera (the barcode reader fed by "scan CODE") has no torch.
using MonoTouch.Foundation;

namespace MonoTouch.AVFoundation
{
	public static class AVMediaType
	{
		public static readonly NSString Video = new NSString ("vide");
	}

	public enum AVCaptureTorchMode
	{
		Off,
		On,
	}

	public class AVCaptureDevice : NSObject
	{
		static readonly AVCaptureDevice camera = new AVCaptureDevice (AVMediaType.Video);
		bool locked;
		AVCaptureTorchMode torchMode;

		AVCaptureDevice (NSString mediaType) { MediaType = mediaType; }

		/// <summary>The camera for video; there is no device for other media.</summary>
		public static AVCaptureDevice DefaultDeviceWithMediaType (NSString mediaType)
		{
			return camera.MediaType.Equals (mediaType) ? camera : null;
		}

		public NSString MediaType { get; private set; }
		public bool HasTorch { get { return false; } }
		public bool TorchAvailable { get { return HasTorch; } }

		public AVCaptureTorchMode TorchMode
		{
			get { return torchMode; }
			set
			{
				if (locked && HasTorch)
					torchMode = value;
			}
		}

		public bool LockForConfiguration (out NSError error)
		{
			error = null;
			locked = true;
			return true;
		}

		public void UnlockForConfiguration () { locked = false; }
	}
}
