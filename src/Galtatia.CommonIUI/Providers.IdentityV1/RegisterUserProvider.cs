/*
 * Turns a RegisterUser into the parameter object for the "AddProfile" command. It also supplies
 * the command name, so the Provider base can send a registration request. The inherited response
 * handling decides success by status code.
 */
using CCube.Core.Controller;
using CCube.Core.ActionVOs;
using CCube.Core.DataCmdParamVOs;
using CCube.Grocery.DataCmdParamVOs.Tactical;
using Galtatia.Common.Entities;

namespace Galtatia.Common.Providers.IdentityV1
{
    public class RegisterV1UserProvider : RegisterUserProvider
    {
        const string CommandName = "AddProfile";

        public RegisterV1UserProvider(RegisterUser newUser)
            : base (newUser)
        {
        }

        public RegisterV1UserProvider() : base()
        {
        }

        protected override DataCmdParamVO CreateDataCmdParam()
        {
            // Arguments are positional, and three slots are filled with string.Empty. TitleInfo
            // and StreetInfo are dereferenced, so they must be non-null. newUser must be set
            // through the constructor or SetParams before Update.
            AddProfileCmdParamVO paramVO = new AddProfileCmdParamVO(
            this.newUser.Email,
            this.newUser.Postcode,
            this.newUser.Clubcard,
            this.newUser.TitleInfo.Value,
            this.newUser.FirstName,
            string.Empty,
            this.newUser.LastName,
            this.newUser.StreetInfo.Value,
            this.newUser.Town,
            this.newUser.Nickname,
            this.newUser.DayTimeNumber,
            this.newUser.EveningNumber,
            this.newUser.MobileNumber,
            this.newUser.Password,
            string.Empty,
            string.Empty
            );
            return paramVO;
        }

        protected override string ActionNameForCommand()
        {
            return CommandName;
        }

    }
}
