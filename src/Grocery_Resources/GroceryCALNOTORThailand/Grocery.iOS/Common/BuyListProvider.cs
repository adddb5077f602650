/*
 * Loads one buy list from the server, and keeps its name, description, image URL and product
 * categories, with the products filtered to the category the user picked. HandleCommandResponse
 * takes each response, compares the details with a per-list cache held by BuyListCacheManager,
 * saves any changes and raises BuyListDetailsUpdated. It then calls CheckBuyListDataExpired. That
 * method sends a background HEAD request for the image, and when the Last-Modified date differs
 * from the cached one it downloads the image to a temporary file. The completion handler moves the
 * file into place and raises BuyListImageUpdated. Initialise must be called to start the first
 * check and to subscribe to sign-out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using CCube.Core.ActionVOs;
using CCube.Core.DataCmdParamVOs;
using CCube.Core.DataCmdResponseVOs;
using CCube.Core.Common;
using CCube.Core.Logger;
using CCube.Grocery.Common;
using CCube.Grocery.DataCmdParamVOs.Tactical;
using CCube.Grocery.DataCmdResponseVOs;
using CCube.Grocery.Entity.Tactical;
using System.Net;
using System.IO;
using System.Threading.Tasks;
using Grocery.Resources;
using Galtatia.Common.Providers;
using System.ComponentModel;

namespace Grocery.Common
{
	public class BuyListProvider : ProductProvider, IBuyListController
	{
		private const string CommandName = "GetBuyList";
		/// <summary>
		/// Never null after construction: a null or empty id passed to the constructor is stored as
		/// an empty string.
		/// </summary>
		private string buyListId;
		private string name;
		private string description;
		private string imageUrl;
		/// <summary>
		/// Distinct product categories from the last response that rebuilt the list; UpdateCategory
		/// and the response filter both check against it.
		/// </summary>
		private List<string> categoryList = new List<string>();
		/// <summary>
		/// The empty string means no category filter; any other value must appear in categoryList
		/// to stay selected.
		/// </summary>
		private string currentCategory = string.Empty;
		/// <summary>
		/// Guards DownloadBuyListImage so a second call cannot start while one WebClient download
		/// is still running.
		/// </summary>
		private bool downloadingImage = false;
		private bool newImageDownloaded = false;
		private const int BuyListImageUpdateTimeoutDays = 1;
		/// <summary>
		/// Holds the Last-Modified date taken from the HEAD response until the download completes,
		/// when it is copied into the cache.
		/// </summary>
		private DateTime imageLastModifiedDate;
		/// <summary>
		/// Not const, because the constructor appends the buy list id so each list gets its own
		/// image file.
		/// </summary>
		private string BuylistImageFileName = "buylistimage";
		private string TemporaryBuylistImageFileName = "tempbuylistimage";
		private BuyListImageCache buylistCache = null;

		# region Events
		public event BuyListUpdateHandler BuyListImageUpdated;

		public event BuyListUpdateHandler BuyListDetailsUpdated;

		#endregion

		# region Properties
		public string Name
		{
			get
			{

				return name;

			}
		}

		public string Description
		{
			get
			{
				return description;
			}
		}

		public string ImageUrl
		{
			get
			{
				return imageUrl;
			}
		}

		public string CurrentCategory
		{
			get
			{
				return currentCategory;
			}
		}

		public string BuyListId
		{
			get
			{
				return buyListId;
			}
		}
		# endregion

		#region Constructors
		public BuyListProvider (string buyListId) : base(true)
		{
			if(String.IsNullOrEmpty (buyListId)){
				buyListId = string.Empty;
			}
			this.buyListId = buyListId;
			// For an id of "42", the names become "buylistimage42" and "tempbuylistimage42"; an
			// empty id leaves the base names unchanged.
			BuylistImageFileName += this.buyListId;
			TemporaryBuylistImageFileName += this.buyListId;
		}
		#endregion

		#region public method
		/// <summary>
		/// Passes true, so the API refresh is also triggered when the cache's last list check is
		/// more than a day old.
		/// </summary>
		public void Initialise()
		{
			CheckBuyListDataExpired(true);
			GroceryIOC.Resolve<IGroceryController>().UserSignedOut += HandleUserSignedOut;
		}

		public override void CleanUp ()
		{

		}
		#endregion

		#region private method

		/// <summary>
		/// A null sequence leaves the previous category list as it is, instead of clearing it.
		/// </summary>
		private void CreateCategoryList(IEnumerable<ProductEntity> products)
		{
			if(products != null){
				categoryList = products.Select(i => i.Category).Distinct().ToList();
			}
		}

		protected override DataCmdParamVO CreateDataCmdParam()
		{
			return new BuyListCmdParamVO(buyListId);
		}

		protected override void HandleCommandResponse (ActionResponse response)
		{
			// A null response is ignored, so state stays unchanged and no event is raised.
			if (response != null) {
				base.HandleCommandResponse (response);
				if (response.ResponseVO.StatusCode == (int)ResponseCode.RESPONSE_OK) {
					state = ProviderState.Idle;
					BuyListCmdResponse buylist = response.ResponseVO as BuyListCmdResponse;
					// The cache is looked up by the id in the response rather than the field, and
					// is null when this list has never been cached.
					buylistCache = BuyListCacheManager.BuyListCacheForBuyListId(buylist.BuyListId);
					name = buylist.Name;
					description = buylist.Description;
					imageUrl = BuyListImageService.ImageUrlForCurrentPlatform(buylist.ImageUrl);
					IEnumerable<ProductEntity> products = ProductProvider.RemoveUnavailableWhyNotTryProducts(buylist.Products);
					// The category list is built only once, or rebuilt when the data came from
					// offline storage and carried products; later online responses keep the first
					// list.
					if (categoryList.Count == 0 || (response.ResponseVO.DataStatus == DataStatus.OFFLINE && buylist.Products != null)) {
						CreateCategoryList (products);
					}


					// A stored category that no longer exists is cleared and the full product list
					// shown, so the selection can't point at a missing category.
					if (!String.IsNullOrEmpty (currentCategory)) {
						if (categoryList.Contains (currentCategory)) {
							productList = products.Where (i => i.Category.Equals (currentCategory)).ToList ();
						} else {
							currentCategory = string.Empty;
							productList = new List<ProductEntity> (products);
						}
					}
					else {
						productList = new List<ProductEntity> (products);
					}
					OnProviderUpdated (response);
				}
				else {
					state = ProviderState.Error;
					OnProviderUpdateError (response);
				}

				if (response.ResponseVO.StatusCode == (int)ResponseCode.RESPONSE_OK) {
					CoreContext.CoreContextManager.Logger.LogMessage (LogTypes.LOGTYPES_BUYLIST, LogLevels.LOGLEVEL_INFO, "BuyListManager::HandleCommandResponse: Response from buylist commnd ok");

					bool updateLastCheck = false;
					if (buylistCache != null) {

						CoreContext.CoreContextManager.Logger.LogMessage (LogTypes.LOGTYPES_BUYLIST, LogLevels.LOGLEVEL_INFO, "BuyListManager::HandleCommandResponse: BuylistCache present");


						// Null values count as empty strings, which matches UpdateBuyListCache
						// storing empty strings for nulls; otherwise a null name would look
						// changed on every response.
						if (!(ImageUrl ?? string.Empty).Equals (buylistCache.ImageUrl) || !(Name ?? string.Empty).Equals (buylistCache.BuylistName) || !(Description ?? string.Empty).Equals (buylistCache.BuylistDescription)) {

							CoreContext.CoreContextManager.Logger.LogMessage (LogTypes.LOGTYPES_BUYLIST, LogLevels.LOGLEVEL_INFO, "BuyListManager::HandleCommandResponse: Buylistcache is out of date");


							updateLastCheck = true;
							UpdateBuyListCache ();
						}
					} else {


						CoreContext.CoreContextManager.Logger.LogMessage (LogTypes.LOGTYPES_BUYLIST, LogLevels.LOGLEVEL_INFO, "BuyListManager::HandleCommandResponse: Buylist cache not present - initial create");

						updateLastCheck = true;
						buylistCache = new BuyListImageCache ();
						UpdateBuyListCache ();
					}
					if (updateLastCheck) {

						CoreContext.CoreContextManager.Logger.LogMessage (LogTypes.LOGTYPES_BUYLIST, LogLevels.LOGLEVEL_INFO, "BuyListManager::HandleCommandResponse: Buylistcache should be reset");


						// Resetting NewImageDownloaded to false makes
						// IsBuyListImageUpdateCheckRequired return true, so the
						// CheckBuyListDataExpired call below starts a HEAD check for the new
						// details.
						buylistCache.ImageLastModifiedDate = new DateTime ().ToUniversalTime ();
						buylistCache.LastUpdateCheckDate = new DateTime ().ToUniversalTime ();
						buylistCache.NewImageDownloaded = false;
						SaveBuyListCache ();
						OnBuyListDetailsUpdated ();
					}
					//update if offline
					if (response.ResponseVO.DataStatus == DataStatus.OFFLINE) {
						// This timestamp is the one IsBuyListAPIUpdateCheckRequired compares
						// against; it is written only for offline responses.
						buylistCache.LastBuyListUpdateCheckDate = DateTime.Now.ToUniversalTime ();
						SaveBuyListCache ();
					}
					// Passes false, so this call never starts another Update while the cache
					// exists; it only runs the image check.
					CheckBuyListDataExpired (false);
				}

			}
		}


		protected override string ActionNameForCommand ()
		{
			return CommandName;
		}


		/// <summary>
		/// Reports only whether the final image file exists; a download still in progress writes to
		/// the temporary file, which this never returns.
		/// </summary>
		public bool IsBuyListImageAvailable(out string imageFilePath)
		{

			imageFilePath = string.Empty;
			string path = BuyListImageService.EnvironmentImageFilePath(BuylistImageFileName);
			if (System.IO.File.Exists(path)){
				imageFilePath = path;
				return true;
			}
			return false;
		}


		//download a new image and update the buylist cache
		private void DownloadBuyListImage(){
			// The flag is set before the download starts and cleared in the completion handler, or
			// here if creating the request throws.
			if(!downloadingImage){
				try{
					downloadingImage = true;
					WebClient client = new WebClient ();
					client.DownloadFileCompleted += HandleDownloadBuyListImageCompleted;
					// Downloads to the temporary file, so a failed download never replaces the
					// image already on disk.
					client.DownloadFileAsync (new Uri(buylistCache.ImageUrl), BuyListImageService.EnvironmentImageFilePath(TemporaryBuylistImageFileName));
				}
				catch(Exception e){
					downloadingImage = false;
					CoreContext.CoreContextManager.Logger.LogMessage (LogTypes.LOGTYPES_BUYLIST, LogLevels.LOGLEVEL_ERROR, string.Format("Exception in BuyListManager Downloading image : {0}", e.Message));
				}
			}
		}

		/// <summary>
		/// Copies the current details into the cache, replacing nulls with empty strings so the
		/// comparison in HandleCommandResponse stays stable, then saves it.
		/// </summary>
		private void UpdateBuyListCache()
		{
			buylistCache.BuyListId = BuyListId;
			buylistCache.ImageUrl = ImageUrl;
			buylistCache.BuylistName = Name;
			buylistCache.BuylistDescription = Description;
			buylistCache.NewImageDownloaded = newImageDownloaded;

			if (buylistCache.ImageUrl == null) {
				buylistCache.ImageUrl = string.Empty;
			}
			if (buylistCache.BuylistName == null) {
				buylistCache.BuylistName = string.Empty;
			}
			if (buylistCache.BuylistDescription == null) {
				buylistCache.BuylistDescription = string.Empty;
			}
			SaveBuyListCache ();
		}

		/// <summary>
		/// Does nothing when no cache has been loaded or created yet.
		/// </summary>
		private void SaveBuyListCache()
		{
			if (buylistCache != null) {
				BuyListCacheManager.UpdateBuyListCache (buylistCache);
			}
		}


		/// <summary>
		/// Reloads the cache first, because HandleCommandResponse may have replaced it. With no
		/// cache, or when checkAPI is true and the last list check is over a day old, it requests
		/// fresh data; otherwise it may check the image.
		/// </summary>
		public void CheckBuyListDataExpired(bool checkAPI=true)
		{
			buylistCache = BuyListCacheManager.BuyListCacheForBuyListId(BuyListId);
			if (buylistCache == null || (checkAPI && IsBuyListAPIUpdateCheckRequired())) {

				CoreContext.CoreContextManager.Logger.LogMessage (LogTypes.LOGTYPES_BUYLIST, LogLevels.LOGLEVEL_INFO, "BuyListManager::CheckBuyListDataExpired: Buylist is null update the provider to init data");
				Update (true);
			} else {
				//check image expired if buylist image check expired (time)

				CoreContext.CoreContextManager.Logger.LogMessage (LogTypes.LOGTYPES_BUYLIST, LogLevels.LOGLEVEL_INFO, "BuyListManager::CheckBuyListDataExpired: Buylist is present - check if image check required");

				if (IsBuyListImageUpdateCheckRequired()) {

					CoreContext.CoreContextManager.Logger.LogMessage (LogTypes.LOGTYPES_BUYLIST, LogLevels.LOGLEVEL_INFO, "BuyListManager::CheckBuyListDataExpired: Buylist image check required");


					CheckBuyListImageExpired ();
				}
			}
		}

		/// <summary>
		/// The check depends only on whether the cache records a finished download, not on time: a
		/// missing cache or a false flag means a check is needed.
		/// </summary>
		private bool IsBuyListImageUpdateCheckRequired()
		{

			CoreContext.CoreContextManager.Logger.LogMessage (LogTypes.LOGTYPES_BUYLIST, LogLevels.LOGLEVEL_INFO, "BuyListManager::IsBuyListImageUpdateCheckRequired: Checking if image requires update from last checked time");


			DateTime now = DateTime.Now.ToUniversalTime();
			if (buylistCache == null || !this.buylistCache.NewImageDownloaded) {

				CoreContext.CoreContextManager.Logger.LogMessage (LogTypes.LOGTYPES_BUYLIST, LogLevels.LOGLEVEL_INFO, "BuyListManager::IsBuyListImageUpdateCheckRequired: Image requires update from last checked time");


				return true;
			}

			CoreContext.CoreContextManager.Logger.LogMessage (LogTypes.LOGTYPES_BUYLIST, LogLevels.LOGLEVEL_INFO, "BuyListManager::IsBuyListImageUpdateCheckRequired: Image does not require update from last checked time");


			return false;
		}

		/// <summary>
		/// Runs when the WebClient download finishes; the flag is cleared first so a later check
		/// can start a new download.
		/// </summary>
		private void HandleDownloadBuyListImageCompleted(object sender, AsyncCompletedEventArgs e)
		{

			CoreContext.CoreContextManager.Logger.LogMessage (LogTypes.LOGTYPES_BUYLIST, LogLevels.LOGLEVEL_INFO, "BuyListManager::HandleDownloadBuyListImageCompleted: Buylist image download callback");


			downloadingImage = false;
			if (e.Error == null && !e.Cancelled) {

				CoreContext.CoreContextManager.Logger.LogMessage (LogTypes.LOGTYPES_BUYLIST, LogLevels.LOGLEVEL_INFO, "BuyListManager::HandleDownloadBuyListImageCompleted: Buylist image download complete - ok");


				buylistCache.ImageLastModifiedDate = imageLastModifiedDate;
				buylistCache.LastUpdateCheckDate = DateTime.Now.ToUniversalTime();
				buylistCache.NewImageDownloaded = true;
				SaveBuyListCache ();
				// The old image is deleted before the move, because File.Move throws when the
				// destination file already exists.
				if (System.IO.File.Exists (BuyListImageService.EnvironmentImageFilePath (BuylistImageFileName))) {
					System.IO.File.Delete (BuyListImageService.EnvironmentImageFilePath (BuylistImageFileName));
				}
				System.IO.File.Move (BuyListImageService.EnvironmentImageFilePath (TemporaryBuylistImageFileName), BuyListImageService.EnvironmentImageFilePath (BuylistImageFileName));
				OnBuyListImageUpdated ();
			} else {

				CoreContext.CoreContextManager.Logger.LogMessage (LogTypes.LOGTYPES_BUYLIST, LogLevels.LOGLEVEL_INFO, "BuyListManager::HandleDownloadBuyListImageCompleted: Buylist image download complete - failed");


				// A failed or cancelled download removes any partial temporary file and clears the
				// pending date.
				if (System.IO.File.Exists (BuyListImageService.EnvironmentImageFilePath (TemporaryBuylistImageFileName))) {
					System.IO.File.Delete (BuyListImageService.EnvironmentImageFilePath (TemporaryBuylistImageFileName));
				}
				imageLastModifiedDate = new DateTime ().ToUniversalTime ();
			}
		}

		/// <summary>
		/// For a last check at 10:00 UTC, calls before 10:00 UTC the next day return false and
		/// calls after it return true; a missing cache always returns true.
		/// </summary>
		private bool IsBuyListAPIUpdateCheckRequired()
		{

			CoreContext.CoreContextManager.Logger.LogMessage (LogTypes.LOGTYPES_BUYLIST, LogLevels.LOGLEVEL_INFO, "BuyListManager::IsBuyListAPIUpdateCheckRequired: Checking if api requires update from last checked time");


			DateTime now = DateTime.Now.ToUniversalTime();
			if (buylistCache == null || this.buylistCache.LastBuyListUpdateCheckDate.AddDays(1) < now) {

				CoreContext.CoreContextManager.Logger.LogMessage (LogTypes.LOGTYPES_BUYLIST, LogLevels.LOGLEVEL_INFO, "BuyListManager::IsBuyListAPIUpdateCheckRequired: API requires update from last checked time");


				return true;
			}

			CoreContext.CoreContextManager.Logger.LogMessage (LogTypes.LOGTYPES_BUYLIST, LogLevels.LOGLEVEL_INFO, "BuyListManager::IsBuyListAPIUpdateCheckRequired: API does not require update from last checked time");


			return false;
		}

		private void CheckBuyListImageExpired()
		{

			CoreContext.CoreContextManager.Logger.LogMessage (LogTypes.LOGTYPES_BUYLIST, LogLevels.LOGLEVEL_INFO, "BuyListManager::CheckBuyListImageExpired");

			// The URL is copied before the task starts, so the background request uses the value
			// from the time of the call.
			string requestUrl = buylistCache.ImageUrl;
			// The HEAD request runs on a thread-pool task; any exception is logged and turned into
			// a null result for the continuation.
			Task<HttpWebResponse>.Factory.StartNew (() => 
			{
				try {
					HttpWebRequest req = (HttpWebRequest)WebRequest.Create (requestUrl);
					req.Method = "HEAD";
					return (HttpWebResponse)req.GetResponse ();
				} catch (Exception e) {
					CoreContext.CoreContextManager.Logger.LogMessage (LogTypes.LOGTYPES_BUYLIST, LogLevels.LOGLEVEL_ERROR, string.Format("Exception: CheckBuyListImageExpired : {0}", e.Message));
					return null;
				}

			}).ContinueWith (t => {

				CoreContext.CoreContextManager.Logger.LogMessage (LogTypes.LOGTYPES_BUYLIST, LogLevels.LOGLEVEL_INFO, "BuyListManager::CheckBuyListImageExpired: Check response from http request");
				// When the dates differ the image is downloaded; when they match only the check
				// time is saved; a failed request clears the pending date.
				if(t.Result != null){

					CoreContext.CoreContextManager.Logger.LogMessage (LogTypes.LOGTYPES_BUYLIST, LogLevels.LOGLEVEL_INFO, "BuyListManager::CheckBuyListImageExpired: Response OK");
					if(t.Result.LastModified.ToUniversalTime() != buylistCache.ImageLastModifiedDate){
						CoreContext.CoreContextManager.Logger.LogMessage (LogTypes.LOGTYPES_BUYLIST, LogLevels.LOGLEVEL_INFO, "BuyListManager::CheckBuyListImageExpired: Last modified doesnt match - update image");
						imageLastModifiedDate = t.Result.LastModified.ToUniversalTime();
						DownloadBuyListImage();
					}else{
						CoreContext.CoreContextManager.Logger.LogMessage (LogTypes.LOGTYPES_BUYLIST, LogLevels.LOGLEVEL_INFO, "BuyListManager::CheckBuyListImageExpired: Last modified matches - do not update");
						buylistCache.LastUpdateCheckDate = DateTime.Now.ToUniversalTime();
						SaveBuyListCache();
					}
				}else{
					CoreContext.CoreContextManager.Logger.LogMessage (LogTypes.LOGTYPES_BUYLIST, LogLevels.LOGLEVEL_INFO, "BuyListManager::CheckBuyListImageExpired: Response Failed");
					imageLastModifiedDate = new DateTime().ToUniversalTime();
				}
			}, Constants.IsConsoleApp ? TaskScheduler.Default : TaskScheduler.FromCurrentSynchronizationContext ());
		}

		/// <summary>
		/// Exceptions thrown by subscribers are logged and swallowed, so a faulty handler cannot
		/// break the download handler that raises this.
		/// </summary>
		private void OnBuyListImageUpdated()
		{
			if (BuyListImageUpdated != null) {
				try {
					BuyListImageUpdated ();
				} catch (Exception e) {
					CoreContext.CoreContextManager.Logger.LogMessage (LogTypes.LOGTYPES_BUYLIST, LogLevels.LOGLEVEL_ERROR, string.Format("Exception: BuyListManager::BuyListImageUpdated event :{0}", e.Message));
				}
			}
		}

		private void OnBuyListDetailsUpdated()
		{
			if (BuyListDetailsUpdated != null) {
				try {
					BuyListDetailsUpdated ();
				} catch (Exception e) {
					CoreContext.CoreContextManager.Logger.LogMessage (LogTypes.LOGTYPES_BUYLIST, LogLevels.LOGLEVEL_ERROR, string.Format("Exception: BuyListManager::BuyListDetailsUpdated event :{0}", e.Message));
				}
			}
		}

		/// <summary>
		/// Returns the live list rather than a copy, so callers see any later rebuild.
		/// </summary>
		public IEnumerable<string> Categories()
		{
			return categoryList;
		}

		public string BuylistTitle()
		{
			if (buylistCache != null && !string.IsNullOrEmpty (buylistCache.BuylistName)) {
				return buylistCache.BuylistDescription;
			}

			return string.Empty;
		}

		/// <summary>
		/// Runs on the controller's UserSignedOut event, which Initialise subscribes to.
		/// </summary>
		private void HandleUserSignedOut()
		{
			Reset();
		}

		public void RefreshBuyList()
		{
			this.Update(false);
		}

		/// <summary>
		/// Null is rejected; an empty string clears the filter; any other value must be a known
		/// category. A valid value is stored, then Update is called so the filter is applied when
		/// the response comes back.
		/// </summary>
		public bool UpdateCategory(string category)
		{
			if(category != null && (category.Length == 0 || categoryList.Contains(category)))
			{
				currentCategory = category;
				Update(false);
				return true;
			}
			return false;
		}

		#endregion
	}
}
