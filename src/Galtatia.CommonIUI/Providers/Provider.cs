/*
 * Runs one controller command at a time and reports its progress through three events. Update asks
 * the subclass for parameters and an action name and sends an ActionRequest to the shared
 * Controller. It then records the request id and moves to Updating. The controller later calls
 * HandleCommandResponse, which clears the id and stores the response for subclasses to classify.
 * Retry re-sends the stored request, and Cancel or Reset abandon an outstanding one.
 */
using System;

using CCube.Core.Controller;
using CCube.Core.ActionVOs;
using CCube.Core.DataCmdParamVOs;
using CCube.Core.Logger;

namespace Galtatia.Common.Providers
{	
	/// <summary>
	/// Base class for all providers. Is a simple handler for controller actions.
	/// </summary>
	public abstract class Provider : IProvider
	{		
        /// <summary>
        /// Idle, Updating and Error are the states set by this class and its subclasses; Updating
        /// blocks a second Update or Retry.
        /// </summary>
        protected ProviderState state = ProviderState.Idle;
		/// <summary>
		/// -1 means no request is outstanding; it is reset to -1 on response and on cancel.
		/// </summary>
		protected int commandRequestId = -1;

        /// <summary>
        /// Last response received; Retry reuses its ActionName and ReqParamVO, so Retry does
        /// nothing until a first response arrives.
        /// </summary>
        protected ActionResponse updateResponse;

        public Provider()
        { 
        }
          
        public event ProviderHandler ProviderUpdating;
		public event ProviderUpdateHandler ProviderUpdated;
		public event ProviderUpdateHandler ProviderUpdateError;

		protected virtual void OnProviderUpdating()
		{
			if (ProviderUpdating != null)
			{
				// Handler exceptions are logged at Error level instead of escaping into the
				// caller, which is Update or Retry here.
				try
				{
					ProviderUpdating();
				}
				catch(Exception exception)
				{
					CCube.Core.Common.CoreContext.CoreContextManager.Logger.LogMessage(
						LogTypes.Interface, LogLevels.Error, string.Format("*** Exception in Provider ProviderUpdating event :{0}", exception.Message));
				}
			}
		}

		protected virtual void OnProviderUpdated(ActionResponse response)
		{
			if (ProviderUpdated != null)
			{
				try
				{
					ProviderUpdated(response);
				}
				catch(Exception exception)
				{
					CCube.Core.Common.CoreContext.CoreContextManager.Logger.LogMessage(
						LogTypes.Interface, LogLevels.Error, string.Format("*** Exception in Provider ProviderUpdated event :{0}", exception.Message));
				}
			}
		}

		protected virtual void OnProviderUpdateError(ActionResponse response)
		{
            if (ProviderUpdateError != null)
			{
				try
				{
					ProviderUpdateError(response);
				}
				catch(Exception exception)
				{
					CCube.Core.Common.CoreContext.CoreContextManager.Logger.LogMessage(
						LogTypes.Interface, LogLevels.Error, string.Format("*** Exception in Provider ProviderUpdateError event :{0}", exception.Message));
				}
			}
		}

		protected virtual void HandleCommandResponse(ActionResponse response)
        {
            // The base does not change state; subclasses override this to set Idle or Error and
            // raise the matching event after calling it.
            commandRequestId = -1;
			updateResponse = response;
        }

        public int RequestId()
        {
            return commandRequestId;
        }

        public ProviderState State()
        {
            return state;
        }

		public ActionResponse UpdateResponse()
        {
            return updateResponse;
        }

		public virtual void Update(bool forceApi)
		{
			// Calls made while Updating are ignored, so repeated calls send only one request;
			// forceApi is passed to the controller unchanged.
			if (state != ProviderState.Updating)
			{
				DataCmdParamVO paramVO = CreateDataCmdParam();

				commandRequestId = Controller.Instance().ExecuteCommand(new ActionRequest(
					this.ActionNameForCommand(), paramVO, new OnControllerResponseToUI(HandleCommandResponse), forceApi));

				// State is set before OnProviderUpdating, so its handlers see State() return
				// Updating.
				state = ProviderState.Updating;
				OnProviderUpdating();
			}
		}

		public virtual bool Retry()
		{
			// Example: after a failed response, state is Error, the id is -1 and a response is
			// stored, so Retry re-sends with forceApi true and returns true. While Updating, or
			// before any response, it returns false.
			if (state != ProviderState.Updating && commandRequestId == -1 && updateResponse != null)
			{
				commandRequestId = Controller.Instance().ExecuteCommand(new ActionRequest(
					updateResponse.ActionName, updateResponse.ReqParamVO, new OnControllerResponseToUI(HandleCommandResponse), true));

				state = ProviderState.Updating;
				OnProviderUpdating();
				return true;
			}
			else
				return false;
		}

		public virtual void Cancel()
		{
			if (state == ProviderState.Updating)
			{
				// The id is cleared and state set to Idle without raising any event.
				Controller.Instance().CancelCommand(commandRequestId);
				commandRequestId = -1;
				state = ProviderState.Idle;
			}
		}

		public virtual void Reset()
		{
			// Cancel only acts while Updating, so setting Idle afterwards also clears an Error
			// state; the stored response stays, so Retry still works after Reset.
			Cancel();
			state = ProviderState.Idle;
		}

        /// <summary>
        /// Derived classes must provide the command parameters.
        /// </summary>
        protected abstract CCube.Core.DataCmdParamVOs.DataCmdParamVO CreateDataCmdParam();
        /// <summary>
        /// Derived classes must provide an action name.
        /// </summary>
        protected abstract string ActionNameForCommand();
    }
}
