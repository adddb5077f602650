/*
 * Holds a pair of error messages, one contextual and one from the API. Both are set once in the
 * constructor and exposed read-only.
 */
namespace Grocery.Common
{
    public class ErrorEntity
    {
        private string contextualMessage;
        private string apiErrorMessage;

        public ErrorEntity(string contextualMessage, string apiErrorMessage)
        {
            this.contextualMessage = contextualMessage;
            this.apiErrorMessage = apiErrorMessage;
        }

        public string ContextualMessage
        {
            get { return  contextualMessage; }
        }

        public string ApiErrorMessage
        {
            get { return apiErrorMessage ; }
        }
    }
}
