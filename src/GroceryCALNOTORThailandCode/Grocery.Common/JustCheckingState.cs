/*
 * Six just-checking states: idle, two OK variants, issues, updating and error.
 */
namespace Grocery.Common
{
	public enum JustCheckingState
	{
		Idle,
		OK,
		OKWithInfo,
		Issues,
		Updating,
		Error
	}
}
