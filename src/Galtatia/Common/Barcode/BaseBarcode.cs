using System.Linq;

namespace Galtatia.Common.Barcode
{
	/// <summary>
	/// Barcode helpers.
	/// </summary>
	public abstract class BaseBarcode
	{
		/// <summary>
		/// The Clubcard number as a barcode encodes it: its digits only, without the spaces it is shown with.
		/// </summary>
		public static string GetMachineReadableClubCardNumber(string clubcardNumber)
		{
			if (clubcardNumber == null)
			{
				return string.Empty;
			}
			return new string(clubcardNumber.Where(char.IsDigit).ToArray());
		}
	}
}
