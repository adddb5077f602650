/*
 * Amend operation types with explicit values 0 to 3; AmendOperationNone is 3.
 */
namespace Grocery.iOS
{
	public enum AmendOpertionType
	{
		AmendMakeChange = 0,
		AmendSave = 1,
		AmendCancel = 2,
		AmendOperationNone = 3
	}
}
