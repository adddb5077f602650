/*
 * Requests the points entity for a card number and postcode through the EntityProvider base. It
 * supplies the command parameters and name by override, and stores the entity taken directly from
 * a successful reply.
 */
using CCube.Core.ActionVOs;
using CCube.Core.DataCmdParamVOs;
using CCube.Grocery.Entity.Tactical;
using Galtatia.Common.Providers;
using CCube.Clubcard.DataCmdParamVOs.Tactical;
using CCube.Clubcard.Entity.Tactical;
using CCube.Clubcard.DataCmdResponseVOs;

namespace Grocery.Common
{
	public class ClubcardPointProvider : EntityProvider<ClubcardPointsEntity>
    {		
		private const string CommandName = "GroceryManagerClubcardPoints";		
        private string postcode;	
		private string clubcardNumber;

		public ClubcardPointProvider(string postcode, string clubcardNumber) : base()
        {
            this.postcode = postcode;
			this.clubcardNumber = clubcardNumber;
        }

        /* ABSTRACT METHODS */    
		
		protected override DataCmdParamVO CreateDataCmdParam()
        {
			// The parameter object takes the card number first and then the postcode, which is the
			// reverse of this constructor's order.
			return new ClubcardPointsCmdParamVO(this.clubcardNumber, this.postcode);
        }

		protected override string ActionNameForCommand()
		{
			return CommandName;
		}

		protected override void HandleCommandResponse(ActionResponse response)
		{
			
            // Null responses are dropped without any state change or event.
            if (response != null)
            {
				base.HandleCommandResponse(response);
				
				// On status 0 the entity is set before listeners are notified. Any other status
				// sets Error, keeps the old entity and raises the error event.
				if (response.ResponseVO.StatusCode == 0)
				{
					state = ProviderState.Idle;
					ClubcardPointsCmdResponse clubcardPointsCmdResponse = response.ResponseVO as ClubcardPointsCmdResponse;
					entity = clubcardPointsCmdResponse.ClubcardPoints;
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
}
