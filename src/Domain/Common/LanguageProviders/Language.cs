/*
 * Holds a culture name paired with the display name shown for it.
 */
namespace Grocery.Common
{
    public class Language
    {
        public string CultureName { get; set; }
        public string DisplayName { get; set; }
    }
}
