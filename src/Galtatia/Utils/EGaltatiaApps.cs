/*
 * Lists seven app values; with no explicit numbers they run from zero to six.
 */
namespace Galtatia.iOS.Utils
{
	public enum EGaltatiaApps
	{
		eGaltatiaOneApp,
		eGaltatiaSmartlist,
		eGaltatiaDigitalCoupon,
		eGaltatiaBlinkBox,
		eGaltatiaBlinkBoxMovies,
		eGaltatiaBlinkBoxBooks,
		eTescoiPadGroceries,
	};
}
