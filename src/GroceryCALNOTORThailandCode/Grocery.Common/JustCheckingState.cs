namespace Grocery.Common
{
	public enum JustCheckingState
	{
		Idle,
		OK,
		Issues,
		Updating,
		Error
	}
}
