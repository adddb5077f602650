/*
 * Holds the fields entered for a Clubcard registration in public mutable fields; Reset sets all
 * five back to null so the same object can be reused.
 */
using CCube.Grocery.Entity;

namespace Grocery.iOS
{
	public class RegisterClubcardUser
	{
		public TextValueEntity TitleInfo;
		public string FirstName;
		public string LastName;
		public string Postcode;
		public string Clubcard;

		public RegisterClubcardUser ()
		{
		}

		public void Reset()
		{
			Clubcard = null;
			Postcode = null;
			TitleInfo = null;
			FirstName = null;
			LastName = null;
		}
	}
}
