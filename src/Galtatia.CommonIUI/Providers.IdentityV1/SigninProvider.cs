/*
 * Supplies the "DoLogin" command with a password-grant token request built from the base class's
 * username and password. These must be set through SetParams before Update, because this class has
 * only the parameterless constructor.
 */
using CCube.Core.Controller;
using CCube.Core.ActionVOs;
using CCube.Core.DataCmdParamVOs;
using CCube.Identity;
using CCube.Identity.DataCmdParamVOs.Tactical;

namespace Galtatia.Common.Providers.IdentityV1
{
    public class SigninV1Provider : SigninProvider
    {
        const string CommandName = "DoLogin";
        
        public SigninV1Provider()
        {
        }
        
        protected override DataCmdParamVO CreateDataCmdParam()
        {
            return new TokenCmdParamVO(GrantType.password, this.username, this.password);
        }

        protected override string ActionNameForCommand()
        {
            return CommandName;
        }

    }
}
