/*
 * Sends the "Register" command with the email, postcode and clubcard values held by the base
 * class, which turns the response status into updated or error events. The values must be set by
 * constructor or SetParams before Update, since CreateDataCmdParam reads them when Update runs.
 */
using CCube.Core.Controller;
using CCube.Core.ActionVOs;
using CCube.Core.DataCmdParamVOs;
using CCube.Grocery.DataCmdParamVOs;
using Galtatia.Common.Providers;
using Galtatia.Common.Providers.IdentityV1;
using CCube.Grocery.DataCmdParamVOs.Tactical;

namespace Galtatia.Common.Providers.IdentityV1
{
    public class RegistrationV1CheckProvider : RegistrationCheckProvider
    {
        private const string CommandName = "Register";

        public RegistrationV1CheckProvider(string email, string postcode, string clubcard) : base(email, postcode, clubcard)
        {
        }

        public RegistrationV1CheckProvider() : base()
        {
        }

        protected override DataCmdParamVO CreateDataCmdParam()
        {
            return new RegisterCmdParamVO(
                this.email,
                this.postcode,
                this.clubcard
                );
        }

        protected override string ActionNameForCommand()
        {
            return CommandName;
        }
    }
}
