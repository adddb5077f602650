/*
 * Splits a day into morning and afternoon sections.
 */
namespace Grocery.iOS
{
	public enum DaySection
	{
		Morning,
		Afternoon
	}
}
