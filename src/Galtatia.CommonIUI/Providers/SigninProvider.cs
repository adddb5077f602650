/*
 * Keeps the username and password for a sign-in command and maps its reply the same way as the
 * other identity providers. Status 0 leads to Idle with ProviderUpdated, and any other code to
 * Error with ProviderUpdateError. SigninResponseData adds an email address field to the empty
 * identity response base.
 */
using Galtatia.Common.Managers;
using CCube.Core.ActionVOs;
using CCube.Core.DataCmdParamVOs;
namespace Galtatia.Common.Providers
{
    public class SigninResponseData : UserIdentityResponseData
    {
        public string EmailAddress;
    }

    public abstract class SigninProvider : Provider
    {
        protected string username;
        protected string password;

        public SigninProvider(string username, string password)
        {
            SetParams(username, password);
        }

        public SigninProvider()
        {
        }

		public void SetParams(string username, string password)
        {
            this.username = username;
            this.password = password;
        }

		protected override void HandleCommandResponse(ActionResponse response)
		{
			// Called before the state change, so event handlers see the stored response and the
			// cleared request id.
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



    }
}
