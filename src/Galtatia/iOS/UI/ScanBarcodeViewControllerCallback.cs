/*
 * Reader-view delegate that takes the first symbol decoded by ZBar, passes its text through
 * Validator.AmendClubcard and forwards the result to the scan delegate supplied at construction.
 */
using System.Linq;
using MonoTouch.UIKit;
using MonoTouch.Foundation;
using ZBar;
using Galtatia.Common.General;

namespace Galtatia.iOS.UI
{
	public class ScanBarcodeViewControllerCallback : ZBarReaderViewDelegate
	{
		bool _closing;
		ScanBarcodeViewController.IDelegate _scanDelegate;
		
		public ScanBarcodeViewControllerCallback (ScanBarcodeViewController.IDelegate scanDelegate)
		{
			_scanDelegate = scanDelegate;
		}
		
		public override void DidReadSymbols (ZBarReaderView readerView, ZBarSymbolSet symbols, UIImage image)
		{
			if (!_closing)
			{
			    if (symbols.Count > 0 && symbols.ElementAt(0) != null)
				{	
					// Set before forwarding and never cleared, so later frames are ignored and
					// each instance reports at most one barcode.
					_closing = true;
					string result = symbols.ElementAt(0).Data;

					Validator.AmendClubcard(ref result);
					_scanDelegate.BarcodeScanned(result);
				}
			}
		}
	}
}
