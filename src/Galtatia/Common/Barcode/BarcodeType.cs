namespace Galtatia.Common.Barcode
{
	/// <summary>
	/// The symbology a barcode is drawn in.
	/// </summary>
	public enum BarcodeType
	{
		/// <summary>
		/// The only symbology defined, so it is also the enum's default value, 0.
		/// </summary>
		CODE128
	}
}
