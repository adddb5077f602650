/*
 * Lists six barcode label positions, top or bottom by left, center or right, and declares a
 * barcode's encoded value, raw data and error list.
 */
using System.Collections.Generic;

namespace Galtatia.Common.Barcode
{
	public enum BarcodeLabelPosition
	{
		TOPLEFT = 0,
		TOPCENTER,
		TOPRIGHT,
		BOTTOMLEFT,
		BOTTOMCENTER,
		BOTTOMRIGHT
	};

	public interface IBarcode
	{
		string Encoded_Value{ get; }

		string RawData { get; }

		List<string> Errors { get; }
	}
}
