// Stand-in for the ZBar barcode reader component: the reader view reports the code that Scan gives it (the host's "scan CODE" touch stands for the camera).
using System.Collections;
using System.Collections.Generic;
using MonoTouch.CoreGraphics;
using MonoTouch.Foundation;
using MonoTouch.UIKit;

namespace ZBar
{
	public class ZBarImageScanner : NSObject
	{
	}

	/// <summary>One barcode read: its text.</summary>
	public class ZBarSymbol : NSObject
	{
		public ZBarSymbol (string data)
		{
			Data = data;
		}

		public string Data { get; private set; }
	}

	/// <summary>The barcodes read in one camera frame.</summary>
	public class ZBarSymbolSet : NSObject, IEnumerable<ZBarSymbol>
	{
		readonly List<ZBarSymbol> symbols;

		public ZBarSymbolSet (IEnumerable<ZBarSymbol> symbols)
		{
			this.symbols = new List<ZBarSymbol> (symbols);
		}

		public int Count
		{
			get { return symbols.Count; }
		}

		public IEnumerator<ZBarSymbol> GetEnumerator ()
		{
			return symbols.GetEnumerator ();
		}

		IEnumerator IEnumerable.GetEnumerator ()
		{
			return GetEnumerator ();
		}
	}

	public class ZBarReaderViewDelegate : NSObject
	{
		public virtual void DidReadSymbols (ZBarReaderView readerView, ZBarSymbolSet symbols, UIImage image)
		{
		}
	}

	/// <summary>The camera preview that reads barcodes while it runs (between Start and Stop).</summary>
	public class ZBarReaderView : UIView
	{
		public ZBarReaderView (ZBarImageScanner scanner)
		{
			Scanner = scanner;
		}

		public ZBarImageScanner Scanner { get; private set; }
		public ZBarReaderViewDelegate Delegate { get; set; }
		public UIColor TrackingColor { get; set; }
		public int TorchMode { get; set; }
		public CGAffineTransform PreviewTransform { get; set; }
		public bool Running { get; private set; }

		public void Start ()
		{
			Running = true;
		}

		public void Stop ()
		{
			Running = false;
		}

		/// <summary>
		/// The camera reads <paramref name="code"/>: while the reader runs, its delegate gets DidReadSymbols with a set holding that code.
		/// Returns false when the reader is not running or has no delegate, so nothing was read.
		/// </summary>
		public bool Scan (string code)
		{
			if (!Running || Delegate == null)
				return false;
			Delegate.DidReadSymbols (this, new ZBarSymbolSet (new[] { new ZBarSymbol (code) }), null);
			return true;
		}
	}
}
