using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using MonoTouch.CoreGraphics;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Galtatia.Common.Barcode;

namespace Galtatia.iOS.UI
{
	/// <summary>
	/// Draws a value as a Code 128 barcode (code set C for an even number of digits, code set B otherwise),
	/// black bars on white, with quiet zones at both ends, stretched across the view.
	/// </summary>
	public class BarcodeView : UIView, IBarcode
	{
		#region Code 128
		private const int StartB = 104;
		private const int StartC = 105;
		private const int Stop = 106;
		private const int QuietZoneModules = 10;

		/// <summary>
		/// The widths of the bars and spaces of each Code 128 symbol, starting with a bar.
		/// </summary>
		private static readonly string[] Patterns =
		{
			"212222", "222122", "222221", "121223", "121322", "131222", "122213", "122312", "132212", "221213",
			"221312", "231212", "112232", "122132", "122231", "113222", "123122", "123221", "223211", "221132",
			"221231", "213212", "223112", "312131", "311222", "321122", "321221", "312212", "322112", "322211",
			"212123", "212321", "232121", "111323", "131123", "131321", "112313", "132113", "132311", "211313",
			"231113", "231311", "112133", "112331", "132131", "113123", "113321", "133121", "313121", "211331",
			"231131", "213113", "213311", "213131", "311123", "311321", "331121", "312113", "312311", "332111",
			"314111", "221411", "431111", "111224", "111422", "121124", "121421", "141122", "141221", "112214",
			"112412", "122114", "122411", "142112", "142211", "241211", "221114", "413111", "241112", "134111",
			"111242", "121142", "121241", "114212", "124112", "124211", "411212", "421112", "421211", "212141",
			"214121", "412121", "111143", "111341", "131141", "114113", "114311", "411113", "411311", "113141",
			"114131", "311141", "411131", "211412", "211214", "211232", "2331112"
		};
		#endregion

		private readonly List<string> errors = new List<string> ();

		public BarcodeView (string data, BarcodeType type)
		{
			RawData = data ?? string.Empty;
			Type = type;
			BackgroundColor = UIColor.White;
			Encoded_Value = Encode (RawData);
		}

		#region IBarcode
		/// <summary>
		/// The barcode's modules: '1' for a bar module, '0' for a space module.
		/// </summary>
		public string Encoded_Value { get; private set; }

		/// <summary>
		/// The value the barcode encodes.
		/// </summary>
		public string RawData { get; private set; }

		/// <summary>
		/// Why the value could not be encoded; empty when it was.
		/// </summary>
		public List<string> Errors
		{
			get { return errors; }
		}
		#endregion

		public BarcodeType Type { get; private set; }

		public override void Draw (RectangleF rect)
		{
			base.Draw (rect);
			CGContext context = UIGraphics.GetCurrentContext ();
			if (context == null)
			{
				return;
			}
			context.SetFillColor (UIColor.White.CGColor);
			context.FillRect (Bounds);
			if (Encoded_Value.Length == 0)
			{
				return;
			}

			float moduleWidth = Bounds.Width / (Encoded_Value.Length + 2 * QuietZoneModules);
			context.SetFillColor (UIColor.Black.CGColor);
			for (int module = 0; module < Encoded_Value.Length; module++)
			{
				if (Encoded_Value[module] == '1')
				{
					context.FillRect (new RectangleF ((QuietZoneModules + module) * moduleWidth, 0, moduleWidth, Bounds.Height));
				}
			}
		}

		#region Encoding
		private string Encode (string data)
		{
			if (data.Length == 0)
			{
				errors.Add ("There is no value to encode.");
				return string.Empty;
			}
			if (data.Any (c => c < ' ' || c > '~'))
			{
				errors.Add ("Code 128 set B encodes printable ASCII characters only.");
				return string.Empty;
			}

			var symbols = new List<int> ();
			if (data.Length % 2 == 0 && data.All (char.IsDigit))
			{
				symbols.Add (StartC);
				for (int i = 0; i < data.Length; i += 2)
				{
					symbols.Add (int.Parse (data.Substring (i, 2)));
				}
			}
			else
			{
				symbols.Add (StartB);
				symbols.AddRange (data.Select (c => c - ' '));
			}

			int checksum = symbols[0];
			for (int position = 1; position < symbols.Count; position++)
			{
				checksum += position * symbols[position];
			}
			symbols.Add (checksum % 103);
			symbols.Add (Stop);

			var modules = new StringBuilder ();
			foreach (int symbol in symbols)
			{
				string widths = Patterns[symbol];
				for (int element = 0; element < widths.Length; element++)
				{
					modules.Append (element % 2 == 0 ? '1' : '0', widths[element] - '0');
				}
			}
			return modules.ToString ();
		}
		#endregion
	}
}
