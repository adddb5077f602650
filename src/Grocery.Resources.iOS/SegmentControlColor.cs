/*
 * Two colour choices for a segment control: Blue and Red.
 */
namespace Grocery.iOS
{
	public enum SegmentControlColor
	{
		Blue,
		Red
	}
}
