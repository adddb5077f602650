using System;
using MonoTouch.UIKit;
using MonoTouch.Foundation;
using MonoTouch.AVFoundation;
using MonoTouch.CoreGraphics;
using ZBar;
using Galtatia.Common.Resources;
using Galtatia.iOS.Utils;

namespace Galtatia.iOS.UI
{
    /// <summary>
    /// Scan barcode view controller, this uses the zbar SDK to find the barcode and pass
    /// the resulting value to the called delegate
    /// </summary>
	public class ScanBarcodeViewController : GaltatiaModalViewController
	{
		ZBarReaderView _readerView;
		ZBarImageScanner _scanner;
		protected IDelegate scanDelegate;
		bool _cameraLightOn = false;
		protected bool hideCameraButton = false;
		UIButton _cameraLightButton;
		
		public interface IDelegate
		{
			// our interface to return a textual value
			void BarcodeScanned (string barcode);
		}

		/// <summary>
		/// hideCameraButton is read in ViewDidLoad, so a subclass must set it in its constructor
		/// for it to take effect.
		/// </summary>
		public ScanBarcodeViewController () : 
			base ("ScanClubcardViewController", null)
		{
			Title = CommonResources.Registration_ScanClucard;
			SetPreferedPopoverSize(new System.Drawing.SizeF(442, 447));
		}

		public ScanBarcodeViewController (IDelegate scanDelegate) : this()
		{
			this.scanDelegate = scanDelegate;
		}

		#region Base

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			_scanner = new ZBarImageScanner();
			_readerView = new ZBarReaderView(_scanner);
			View.InsertSubview(_readerView, 1); // behind HUD
			_readerView.Frame = View.Bounds;
			_readerView.AutoresizingMask =
				UIViewAutoresizing.FlexibleWidth |
					UIViewAutoresizing.FlexibleHeight;
            _readerView.TrackingColor = UIColor.Clear;
			// The callback captures scanDelegate when the view loads, so assigning scanDelegate
			// after that never reaches the reader.
			_readerView.Delegate = new ScanBarcodeViewControllerCallback(scanDelegate);
			
			_readerView.TorchMode = -1;

			AVCaptureDevice device = AVCaptureDevice.DefaultDeviceWithMediaType (AVMediaType.Video);
			
			if (device.HasTorch && !hideCameraButton)
			{
				// the torch is only available for the camera button and we hide it on the registration view
				// add the light button for the lower right corner
				_cameraLightButton = GaltatiaButtonExtensions.GaltatiaGreyButtonWithImage(UIImage.FromBundle("Galtatia.UI/BarcodeScanning/cam_light.png"), new System.Drawing.SizeF(50, 30));
				_cameraLightButton.TouchUpInside += LightButtonPressed;
				View.AddSubview(_cameraLightButton);
			}

			if (iOSUtils.IsiPad)
			{
				// rotate on iPad only
				RotateCamera();
			}
		}
		
		// allow for rotation as we are using a modal view controller
		public override void DidRotate (UIInterfaceOrientation fromInterfaceOrientation)
		{
			base.DidRotate (fromInterfaceOrientation);
			
			if(iOSUtils.IsiPad) RotateCamera();
		}
		
		public override void ViewDidLayoutSubviews ()
		{
			base.ViewDidLayoutSubviews ();
			
			// This pins the button 5 points from the right edge and 10 from the bottom. For
			// example, a 320 wide view and a 50 wide button give x = 265.
			if (_cameraLightButton != null)
				_cameraLightButton.Frame = new System.Drawing.RectangleF(View.Frame.Width - _cameraLightButton.Frame.Width - 5, 
					View.Frame.Height - _cameraLightButton.Frame.Height - 10,
					_cameraLightButton.Frame.Width,
					_cameraLightButton.Frame.Height);
		}
		
		public override void ViewWillAppear (bool animated)
		{
			base.ViewWillAppear(animated);
			
			_readerView.Start();
		}
		
		private void RotateCamera()
		{
			// depeding on the orientation rotate the imput preview
			if (InterfaceOrientation == UIInterfaceOrientation.LandscapeLeft)
				_readerView.PreviewTransform = CGAffineTransform.MakeRotation((float)(Math.PI/2));
			else
				_readerView.PreviewTransform = CGAffineTransform.MakeRotation((float)(Math.PI*1.5));
		}
		
		public override void ViewWillDisappear (bool animated)
		{
			base.ViewWillDisappear (animated);
			// The torch is switched off before the reader stops, so _cameraLightOn is false again
			// when the view returns.
			ShowTorch(false);
			
			_readerView.Stop();
		}

		#endregion
		
		#region Camera

        /// <summary>
        /// Camera button pressed, toggle the state of the camera
        /// </summary>
		public void LightButtonPressed (object sender, EventArgs e)
		{
			ShowTorch(!_cameraLightOn);
		}

        /// <summary>
        /// Show the camera torch, this toggle the state of the camera and sets the button image that is displayed
        /// </summary>
		public void ShowTorch(bool torchOn)
		{
			// Given the guard, flipping the current state below always sets the torch to torchOn.
			if (torchOn != _cameraLightOn)
			{
				// update the torch
				AVCaptureDevice device = AVCaptureDevice.DefaultDeviceWithMediaType (AVMediaType.Video);

				if (device.TorchAvailable)
				{
					NSError error;
					
					device.LockForConfiguration (out error);
					device.TorchMode = _cameraLightOn ? AVCaptureTorchMode.Off : AVCaptureTorchMode.On;
					device.UnlockForConfiguration ();
					
					// The stored state changes only when the torch was available, so a later press
					// tries again.
					_cameraLightOn = torchOn;
				}
			}
		}

		#endregion
	}
}
