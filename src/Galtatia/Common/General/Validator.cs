using System.Linq;

namespace Galtatia.Common.General
{
    /// <summary>
    /// Puts the customer's entries and scans into the form the web API expects.
    /// </summary>
    public static class Validator
    {
        /// <summary>
        /// Makes a Clubcard number read from a barcode or typed in into its plain digits:
        /// the spaces, dashes and the symbology marks around them are dropped.
        /// </summary>
        /// <param name="clubcard">The Clubcard number, changed in place.</param>
        public static void AmendClubcard(ref string clubcard)
        {
            if (clubcard == null)
            {
                return;
            }
            clubcard = new string(clubcard.Where(char.IsDigit).ToArray());
        }
    }
}
