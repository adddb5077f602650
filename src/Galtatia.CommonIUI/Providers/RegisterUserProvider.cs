/*
 * Holds the RegisterUser for a registration command and classifies the controller's reply. Status
 * code 0 returns the provider to Idle and raises ProviderUpdated. Any other code sets Error and
 * raises ProviderUpdateError.
 */
using Galtatia.Common.Entities;
using CCube.Core.ActionVOs;
using CCube.Core.DataCmdParamVOs;
namespace Galtatia.Common.Providers
{
    public abstract class RegisterUserProvider : Provider
    {
        protected RegisterUser newUser;

        public RegisterUserProvider(RegisterUser newUser)
        {
            SetParams(newUser);
        }

        public RegisterUserProvider()
        {
        }

        public void SetParams(RegisterUser newUser)
        {
			this.newUser = newUser;
        }

		protected override void HandleCommandResponse(ActionResponse response)
		{
			// Runs first so the request id is cleared and the response stored before state changes
			// and events fire.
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
