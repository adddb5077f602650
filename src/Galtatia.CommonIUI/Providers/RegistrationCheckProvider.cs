/*
 * Stores the email, postcode and clubcard values for a registration check and maps the reply
 * status. Status 0 sets Idle and raises ProviderUpdated. Any other code sets Error and raises
 * ProviderUpdateError.
 */
using CCube.Core.ActionVOs;
using CCube.Core.DataCmdParamVOs;
namespace Galtatia.Common.Providers
{
    public abstract class RegistrationCheckProvider : Provider
    {
        protected string email;
        protected string postcode;
        protected string clubcard;

        public RegistrationCheckProvider(string email, string postcode, string clubcard)
        {
            SetParams(email, postcode, clubcard);
        }

        public RegistrationCheckProvider()
        {
        }

		protected override void HandleCommandResponse(ActionResponse response)
		{
			// Runs first, so RequestId() is -1 and UpdateResponse() returns this response by the
			// time event handlers run.
			base.HandleCommandResponse(response);

			if (response.ResponseVO.StatusCode == 0)
			{
				state = ProviderState.Idle;
				OnProviderUpdated(response);					
			}
			else
			{
				state = ProviderState.Error;
				OnProviderUpdateError(response);
			}
		}

		public void SetParams(string email, string postcode, string clubcard)
        {
            this.email = email;
            this.postcode = postcode;
            this.clubcard = clubcard;
        }
    }
}
