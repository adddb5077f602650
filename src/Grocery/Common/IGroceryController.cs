/*
 * Declares the application controller's contract. It is initialised with the host's control
 * delegate and exposes the signed-in user and the shared providers. It also runs the amend order
 * flow, where save and cancel each have an Updating, an Updated and an UpdateError event.
 */
using System;
using CCube.Core.ActionVOs;
using CCube.Grocery.Common;

namespace Grocery.Common
{
	/// <summary>
	/// The grocery application: the signed in customer, the amend order mode and the controllers it starts.
	/// </summary>
	public interface IGroceryController
	{
		event GetProfileUpdateHandler ProfileUpdated;
		event GroceryUpdateHandler AmendOrderModeUpdated;
		event GroceryUpdateResponseHandler AmendOrderUpdateError;
		event GroceryUpdateHandler SaveAmendOrderUpdating;
		event GroceryUpdateResponseHandler SaveAmendOrderUpdated;
		event GroceryUpdateResponseHandler SaveAmendOrderUpdateError;
		event GroceryUpdateHandler CancelAmendOrderUpdating;
		event GroceryUpdateResponseHandler CancelAmendOrderUpdated;
		event GroceryUpdateResponseHandler CancelAmendOrderUpdateError;
		void Initialise(IGroceryControlDelegate inGroceryControlDelegate);
		IGroceryControlDelegate GroceryControlDelegate();
		bool IsInAmendOrderMode();
		ClubcardData Clubcard();
		FavouritesProvider FavouritesProvider();
		UsualsProvider UsualsProvider();
		ProductCategoriesProvider CatergoriesProvider();
		ClubcardPointProvider ClubcardPointsProvider();
		void InitialiseClubcardPointsProvider(string postcode, string inClubcardNumber);
		void UpdateApplicationState();
		event GroceryUpdateHandler UserSignedIn;
		event GroceryUpdateHandler UserSignedOut;
		/// <summary>
		/// profileResponse defaults to null, so a caller without a profile answer can leave it out.
		/// </summary>
		void UpdateSignedIn(string userEmail, string userName, string userId, ActionResponse profileResponse = null);
		void UpdateSignedInResponse(ActionResponse response, string emailAddress);
		void SetUserSignedOut(ActionResponse response);
		bool ExecuteControlAction(GroceryControlAction action);
		bool SignedIn();
		string CustomerName();
		GroceryUser CurrentUser();
		string BuylistPlatformName();
		string UserId();
		void SetAmendOrderModeFalse();
		void SetAmendOrderChanged();
		void AmendOrder(string orderNumber);
		void SaveAmendOrder();
		void ShowNetworkActivityInProgress(bool show);
		/// <summary>
		/// Turns a status code, the web API action and the screen into an ErrorEntity.
		/// AppDelegate.ShowErrorAlert passes ERR_SYSTEM_FAILURE when the response is null. It then
		/// uses ContextualMessage as the alert title and ApiErrorMessage as the body, falling back
		/// to stock texts when either is empty.
		/// </summary>
		ErrorEntity GetErrorEntity(int statusCode, ApiErrorContext apiContext, ApplicationContext appContext);
		void CancelAmendOrder();
		void SwitchApplicationLanaguage(string languageCultureName);
	}
}
