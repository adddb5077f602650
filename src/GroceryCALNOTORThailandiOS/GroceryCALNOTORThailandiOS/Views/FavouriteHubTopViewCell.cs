/*
 * Draws a table cell with two panels, favourites and usuals. Each panel has a title, a caption, an
 * item-count badge, a thumbnail, a spinner and an error icon. InitialiseCellWithDelegate must run
 * first: it stores the status delegate, wires both panel buttons, sets the texts and adds the
 * spinners and error icons in code. updateCell then asks the delegate for each provider's state
 * and sends each panel to one of three painters. Updating greys the panel and spins; Idle shows
 * the count and downloads a randomly chosen product image through SDWebImage; any other state
 * shows either the no-products message or the error icon. Tapping an enabled panel pushes a new
 * list controller onto the app's navigation controller.
 */
using System;
using System.Drawing;

using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Grocery.Common;
using Galtatia.iOS.UI;
using SDWebImage;
using System.Linq;
using Galtatia.Common.Providers;
using CCube.Core.ActionVOs;
using CCube.Grocery.Entity.Tactical;
using Grocery.Resources;

namespace Grocery.iOS
{
    public partial class FavouriteHubTopViewCell : UITableViewCell
    {
        /// <summary>
        /// Spinner over the favourites thumbnail, shown while the panel updates or its image
        /// downloads. It is created in InitialiseCellWithDelegate and is null until then, which the
        /// download callbacks check.
        /// </summary>
        private GaltatiaActivityView favouriteImageActivityIndicator;
        private GaltatiaActivityView usualsImageActivityIndicator;
        /// <summary>
        /// Error icons sit on the spinners' centres and start hidden. Only the two error painters
        /// show them, and both Idle painters hide them again.
        /// </summary>
        private UIImageView favouritesErrorImageView;
        private UIImageView usualsErrorImageView;
        /// <summary>
        /// Supplies the provider states and providers for updateCell. It is set by
        /// InitialiseCellWithDelegate and must be set before updateCell runs, which reads it
        /// without a check.
        /// </summary>
        private IFavouritesUsualsStatusChangeDelegate statusDelegate;


        /// <summary>
        /// Badge backgrounds: the filled one for a panel with items, the empty one while updating
        /// or when empty. The thumbnail path is the placeholder picture used when there is no
        /// product picture.
        /// </summary>
        private const string IndiacatorImagePath = "Images/Favourites/indicator.png";
        private const string IndiacatorEmptyImagePath = "Images/Favourites/indicator_empty.png";
        private const string ThubnailEmptyImagePath = "Images/Favourites/favourites_empty_thumbnail.png";


        /// <summary>
        /// URL strings of the product last picked at random for each panel; the Idle painters write
        /// them just before starting the download.
        /// </summary>
        string randomFavItemImagepath = null;
        string randomUsualItemImagepath = null;

        /// <summary>
        /// The nib and the key share the cell's name; Create loads this nib.
        /// </summary>
        public static readonly UINib Nib = UINib.FromName("FavouriteHubTopViewCell", NSBundle.MainBundle);
        public static readonly NSString Key = new NSString("FavouriteHubTopViewCell");

		/// <summary>
		/// Runtime constructor for the managed wrapper around a native cell, which is how instances
		/// loaded from the nib are created. Outlets are not touched here.
		/// </summary>
		public FavouriteHubTopViewCell (IntPtr handle) : base (handle)
		{
		 
		}

        public static FavouriteHubTopViewCell Create()
        {
            // With no owner and no options, Instantiate returns the nib's top-level objects. The
            // cast needs the cell to be the first of them.
            var arr = Nib.Instantiate(null, null);
            return (FavouriteHubTopViewCell)arr[0];
        }

        /// <summary>
        /// Call this once per cell, before updateCell. Each call adds another pair of TouchUpInside
        /// handlers and another set of spinner and error subviews, so a second call would push two
        /// controllers per tap.
        /// </summary>
        public void InitialiseCellWithDelegate(IFavouritesUsualsStatusChangeDelegate statusDelegate)
        {
            this.statusDelegate = statusDelegate;

            myUsualsButton.TouchUpInside += HandleMyUsualButtonPressed;
            favouritesButton.TouchUpInside += HandleFavouritesButtonPressed;

            // Both panels start disabled; only an Idle update with a nonzero total enables them.
            myUsualsButton.Enabled = false;
            favouritesButton.Enabled = false;

            favouriteTitle.Text = GroceryResources.Favourites_Title;
            favouriteTitle.Font = UIFontExtensions.GaltatiaBoldFont(24);

            favouriteMessage.Text = GroceryResources.Avocado_Favourites_Title_Caption;

            favouritesEmptyLbl.Text = GroceryResources.Avocado_Available_After_Your_FirstOrder;
            usualsEmptyLbl.Text = GroceryResources.Avocado_Available_After_Your_SecondOrder;
          
            favouritesLabel.Text = GroceryResources.Avocado_MyFavourites_Title;
            favouritesCaptionLabel.Text = GroceryResources.Avocado_Favourites_Caption;
            myUsualsLabel.Text = GroceryResources.Avocado_My_usuals_Title;
            myUsualsCaptionLabel.Text = GroceryResources.Avocado_MyUsuals_Caption;

            favouriteImageActivityIndicator = new GaltatiaActivityView(GaltatiaActivityView.GaltatiaActivitySize.small);
            // The centre is copied from the image view's position at this moment and does not
            // follow later layout changes.
            favouriteImageActivityIndicator.Center = favouritesImageView.Center;
            // Every method here shows or hides the spinners with Alpha 0 or 1, not with Hidden.
            favouriteImageActivityIndicator.Alpha = 0.0f;
            this.AddSubview(favouriteImageActivityIndicator);

            usualsImageActivityIndicator = new GaltatiaActivityView(GaltatiaActivityView.GaltatiaActivitySize.small);
            usualsImageActivityIndicator.Center = myUsualsImageView.Center;
            usualsImageActivityIndicator.Alpha = 0.0f;
            this.AddSubview(usualsImageActivityIndicator);


            favouritesErrorImageView = new UIImageView(UIImage.FromBundle("Images/LoaderError/general_error_small.png"));
            // Placed on the spinner's centre, so the icon, spinner and thumbnail share one centre
            // point.
            favouritesErrorImageView.Center = this.favouriteImageActivityIndicator.Center;
            this.AddSubview(favouritesErrorImageView);
            favouritesErrorImageView.Hidden = true;

            usualsErrorImageView = new UIImageView(UIImage.FromBundle("Images/LoaderError/general_error_small.png"));
            usualsErrorImageView.Center = this.usualsImageActivityIndicator.Center;
            this.AddSubview(usualsErrorImageView);
            usualsErrorImageView.Hidden= true;

            AddAccessibilityIDs();
        }

        /// <summary>
        /// Paints both panels from the delegate's current state; each panel is decided on its own.
        /// Any state other than Updating or Idle counts as a failure and passes the provider's last
        /// UpdateResponse to the error painter.
        /// </summary>
        public void updateCell()
        {
            if (statusDelegate.FavouritesProviderState() == ProviderState.Updating)
            {
                UpdatingFavoritesUI();
            }
            else if (statusDelegate.FavouritesProviderState() == ProviderState.Idle)
            {
                UpdateFavoritesUI(statusDelegate.FavouritesDataProvider());
            }
            else
            {
                // The response must be non-null and carry a ResponseVO, because
                // UpdateFavoritesError reads its StatusCode directly.
                UpdateFavoritesError(statusDelegate.FavouritesDataProvider().UpdateResponse());
            }

            if (statusDelegate.UsualsProviderState() == ProviderState.Updating)
            {
                UpdatingUsualsUI();
            }
            else if (statusDelegate.UsualsProviderState() == ProviderState.Idle)
            {
                UpdateUsualsUI(statusDelegate.UsualsDataProvider());
            }
            else
            {
                UpdateUsualsError(statusDelegate.UsualsDataProvider().UpdateResponse());
            }
        }

        /// <summary>
        /// Identifiers that UI automation can use to find the two panel buttons and the two count
        /// badges.
        /// </summary>
        private void AddAccessibilityIDs()
        {
            this.favouritesButton.SetAccessibilityId("favourites_layout_option");
            this.myUsualsButton.SetAccessibilityId("usuals_layout_option");

            this.favouritesItemsCountButton.SetAccessibilityId("favourites_count");
            this.myUsualsCountButton.SetAccessibilityId("usuals_count");
        }

        /// <summary>
        /// Loading look for the favourites panel: grey texts, badge reset to 0 on the empty
        /// background, button disabled with its unavailable background, and the spinner visible and
        /// animating.
        /// </summary>
        public void UpdatingFavoritesUI()
        {
            favouritesLabel.TextColor = UIColorExtensions.GaltatiaMediumGrey();
            favouritesCaptionLabel.TextColor = UIColorExtensions.GaltatiaMediumGrey();
            favouritesEmptyLbl.Hidden = true;
            favouritesAccessory.Hidden = true;
            favouritesButton.Enabled = false;

            favouritesItemsCountButton.SetBackgroundImage(UIImage.FromBundle(IndiacatorEmptyImagePath), UIControlState.Normal);
            // The title is reset to 0 so an old count is not shown while loading.
            favouritesItemsCountButton.SetTitle("0", UIControlState.Normal);

            favouritesButton.SetBackgroundImage(UIImage.FromBundle("Images/Favourites/favourites_panel_top_unavaiable.png"),UIControlState.Normal);
            // The caption shrinks to one line, 200 by 21, and moves 5 points down from where it
            // now sits. The shift is relative to the current frame, not to a fixed position.
            var tmpFrame = favouritesCaptionLabel.Frame;
            tmpFrame.Y += 5.0f;
            tmpFrame.Width = 200;
            tmpFrame.Height = 21;
            favouritesCaptionLabel.Lines = 1;
            favouritesCaptionLabel.Frame = tmpFrame;

            var tmpEmptyFrame = favouritesEmptyLbl.Frame;
            // The empty label starts 4 points above the caption's bottom edge. For example, a
            // caption at Y 80 moves to 85, so the label's Y becomes 85 + 21 - 4 = 102.
            tmpEmptyFrame.Y = tmpFrame.Y + tmpFrame.Height - 4;
            favouritesEmptyLbl.Frame = tmpEmptyFrame;

            favouriteImageActivityIndicator.Alpha = 1.0f;
            favouriteImageActivityIndicator.StartAnimating();
        }

        /// <summary>
        /// Idle painter with three outcomes. Data with a nonzero total shows the live panel and a
        /// random product image; a zero total and missing data both show the empty panel. The live
        /// branch does not stop the spinner itself; the download's completion callback does that.
        /// </summary>
        public void UpdateFavoritesUI(FavouritesProvider favProvider)
        {
            if (favProvider.IsDataAvailable())
            {
                // The badge title is set from TotalProductCount before the zero test; the zero
                // branch then writes 0 again.
                string productCount = favProvider.TotalProductCount().ToString();
                favouritesItemsCountButton.SetTitle(productCount, UIControlState.Normal);

                if (favProvider.TotalProductCount() != 0)
                {
                    favouritesLabel.TextColor = UIColorExtensions.GaltatiaBlue();
                    favouritesCaptionLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
                    favouritesEmptyLbl.Hidden = true;
                    favouritesAccessory.Hidden = false;
                    favouritesButton.Enabled = true;

                    // Clearing the background removes the unavailable image that
                    // UpdatingFavoritesUI set.
                    favouritesButton.SetBackgroundImage(null,
                                                        UIControlState.Normal);

                    favouritesItemsCountButton.SetBackgroundImage(UIImage.FromBundle(IndiacatorImagePath),
                                                                  UIControlState.Normal);

                    // The placeholder thumbnail is set before the download starts.
                    favouritesImageView.Image = UIImage.FromBundle(ThubnailEmptyImagePath);



                    // Random.Next(n) returns 0 to n-1. The index ranges over ProductCount() and
                    // indexes ProductList(), so with ProductCount 5 the pick is one of items 0 to
                    // 4. The zero test above uses TotalProductCount, a separate figure.
                    Random random = new Random();
                    int iRandom = random.Next(favProvider.ProductCount());
                    ProductEntity productItem = favProvider.ProductList().ElementAt(iRandom);
                    randomFavItemImagepath = productItem.ImagePath;

                    // ProgressiveDownload lets SDWebImage show the image as it arrives. The
                    // progress callback shows the spinner and the completion callback hides it,
                    // both through the handlers at the end of the class.
                    favouritesImageView.SetImage(new NSUrl(randomFavItemImagepath),
                                                    null,
                                                    SDWebImageOptions.ProgressiveDownload,
                                                    (size, expectedSize) =>
                                                        {
                                                            HandleSDWebImageDownloaderProgressHandlerFavourites((int)size, (int)expectedSize);
                                                        },
                                                        (image, error, cacheType, imageUrl) =>
                                                        {
                                                            HandleSDWebImageCompletionHandlerFavourites(image, error, cacheType, imageUrl);
                                                        }
                                                    );

                    favouritesCaptionLabel.Lines = 2;
                    // The live layout uses a fixed two-line caption frame, replacing any frame the
                    // other branches computed.
                    favouritesCaptionLabel.Frame = new RectangleF(97, 105, 191, 47);
                }
                else
                {
                    favouritesLabel.TextColor = UIColorExtensions.GaltatiaMediumGrey();
                    favouritesCaptionLabel.TextColor = UIColorExtensions.GaltatiaMediumGrey();
                    favouritesEmptyLbl.Hidden = false;
                    favouritesAccessory.Hidden = true;
                    favouritesButton.Enabled = false;

                    favouritesItemsCountButton.SetBackgroundImage(UIImage.FromBundle(IndiacatorEmptyImagePath),
                                                                  UIControlState.Normal);

                    favouritesImageView.Image = UIImage.FromBundle(ThubnailEmptyImagePath);

                    favouritesItemsCountButton.SetTitle("0", UIControlState.Normal);

                    this.favouriteImageActivityIndicator.StopAnimating();
                    this.favouriteImageActivityIndicator.Alpha = 0.0f;

                    var tmpFrame = favouritesCaptionLabel.Frame;
                    // The empty layout puts the one-line caption 21 points below the title label's
                    // top, and the empty label 4 points above the caption's bottom. For example, a
                    // title at Y 60 gives a caption at 81 and an empty label at 98.
                    tmpFrame.Y = favouritesLabel.Frame.Y + 21;
                    tmpFrame.Width = 200;
                    tmpFrame.Height = 21;
                    favouritesCaptionLabel.Lines = 1;
                    favouritesCaptionLabel.Frame = tmpFrame;

                    var tmpEmptyFrame = favouritesEmptyLbl.Frame;
                    tmpEmptyFrame.Y = tmpFrame.Y + tmpFrame.Height - 4;
                    favouritesEmptyLbl.Frame = tmpEmptyFrame;
                }
            }
            else
            {
                // Missing data gets the same empty panel as a zero total, with the badge forced to
                // 0.
                favouritesLabel.TextColor = UIColorExtensions.GaltatiaMediumGrey();
                favouritesCaptionLabel.TextColor = UIColorExtensions.GaltatiaMediumGrey();
                favouritesEmptyLbl.Hidden = false;
                favouritesAccessory.Hidden = true;
                favouritesButton.Enabled = false;

                favouritesItemsCountButton.SetBackgroundImage(UIImage.FromBundle(IndiacatorEmptyImagePath),
                                                              UIControlState.Normal);

                favouritesImageView.Image = UIImage.FromBundle(ThubnailEmptyImagePath);

                favouritesItemsCountButton.SetTitle("0",
                                                    UIControlState.Normal);

                this.favouriteImageActivityIndicator.StopAnimating();
                this.favouriteImageActivityIndicator.Alpha = 0.0f;

                var tmpFrame = favouritesCaptionLabel.Frame;
                tmpFrame.Y = favouritesLabel.Frame.Y + 21;
                tmpFrame.Width = 200;
                tmpFrame.Height = 21;
                favouritesCaptionLabel.Lines = 1;
                favouritesCaptionLabel.Frame = tmpFrame;

                var tmpEmptyFrame = favouritesEmptyLbl.Frame;
                tmpEmptyFrame.Y = tmpFrame.Y + tmpFrame.Height - 4;
                favouritesEmptyLbl.Frame = tmpEmptyFrame;
            }
            // Painting an Idle state hides any earlier error icon.
            favouritesErrorImageView.Hidden = true;
        }

        /// <summary>
        /// Failure painter. A NoProducts status code shows the ordinary empty message with the
        /// placeholder thumbnail; any other code shows the error icon, the failure text and no
        /// thumbnail. Both paths end with the spinner stopped. The response and its ResponseVO must
        /// be non-null.
        /// </summary>
        public void UpdateFavoritesError(ActionResponse response)
        {
            
            if (response.ResponseVO.StatusCode == (int)ApplicationMessages.NoProducts)
            {
                favouritesErrorImageView.Hidden = true;
                favouritesEmptyLbl.TextColor = UIColorExtensions.GaltatiaTextBlue();
                favouritesEmptyLbl.Text = GroceryResources.Avocado_Available_After_Your_FirstOrder;
                favouritesImageView.Image = UIImage.FromBundle(ThubnailEmptyImagePath);
            }
            else
            {
                favouritesErrorImageView.Hidden = false;
                favouritesEmptyLbl.TextColor = UIColorExtensions.GaltatiaMediumGrey();
                favouritesEmptyLbl.Text = GroceryResources.AVOCADO_FAVOURITES_FAIL_MESSAGE;
                favouritesImageView.Image = null;
            }

            this.favouriteImageActivityIndicator.StopAnimating();
            this.favouriteImageActivityIndicator.Alpha = 0.0f;
        }

        /// <summary>
        /// Usuals version of UpdatingFavoritesUI, except that it leaves the caption and empty-label
        /// frames where they are.
        /// </summary>
        public void UpdatingUsualsUI()
        {
            myUsualsLabel.TextColor = UIColorExtensions.GaltatiaMediumGrey();
            myUsualsCaptionLabel.TextColor = UIColorExtensions.GaltatiaMediumGrey();
            usualsEmptyLbl.Hidden = true;
            myUsualsAccessory.Hidden = true;
            myUsualsButton.Enabled = false;

            myUsualsCountButton.SetBackgroundImage(UIImage.FromBundle(IndiacatorEmptyImagePath), UIControlState.Normal);
            myUsualsCountButton.SetTitle("0", UIControlState.Normal);

            myUsualsButton.SetBackgroundImage(UIImage.FromBundle("Images/Favourites/favourites_panel_btm_unavaiable.png"),
                                                            UIControlState.Normal);

            this.usualsImageActivityIndicator.Alpha = 1.0f;
            usualsImageActivityIndicator.StartAnimating();
           
        }

        /// <summary>
        /// Same three outcomes as UpdateFavoritesUI, for the usuals panel. It makes no caption
        /// frame changes and sets no placeholder before the download.
        /// </summary>
        public void UpdateUsualsUI(UsualsProvider usualProvider)
        {
            if (usualProvider.IsDataAvailable())
            {
                string productCount = usualProvider.TotalProductCount().ToString();
                myUsualsCountButton.SetTitle(productCount, UIControlState.Normal);
                
                if (usualProvider.TotalProductCount() != 0)
                {
                    myUsualsLabel.TextColor = UIColorExtensions.GaltatiaBlue();
                    myUsualsCaptionLabel.TextColor = UIColorExtensions.GaltatiaDarkGrey();
                    usualsEmptyLbl.Hidden = true;
                    myUsualsAccessory.Hidden = false;
                    myUsualsButton.Enabled = true;

                    myUsualsButton.SetBackgroundImage(null,
                                                        UIControlState.Normal);

                    myUsualsCountButton.SetBackgroundImage(UIImage.FromBundle(IndiacatorImagePath),
                                                                  UIControlState.Normal);


                    Random random = new Random();
                    // Same pick as the favourites panel: an index from 0 to ProductCount()-1 into
                    // ProductList().
                    int iRandom = random.Next(usualProvider.ProductCount());
                    ProductEntity productItem = usualProvider.ProductList().ElementAt(iRandom);
                    randomUsualItemImagepath = productItem.ImagePath;

                    myUsualsImageView.SetImage(new NSUrl(randomUsualItemImagepath),
                                                    null,
                                                    SDWebImageOptions.ProgressiveDownload,
                                                    (size, expectedSize) =>
                                                        {
                                                            HandleSDWebImageDownloaderProgressHandlerUsuals((int)size, (int)expectedSize);
                                                        },
                                                        (image, error, cacheType, imageUrl) =>
                                                        {
                                                            HandleSDWebImageCompletionHandlerUsuals(image, error, cacheType, imageUrl);
                                                        }
                                                    );
                }
                else
                {
                    myUsualsLabel.TextColor = UIColorExtensions.GaltatiaMediumGrey();
                    myUsualsCaptionLabel.TextColor = UIColorExtensions.GaltatiaMediumGrey();
                    usualsEmptyLbl.Hidden = false;
                    myUsualsAccessory.Hidden = true;
                    myUsualsButton.Enabled = false;

                    myUsualsCountButton.SetBackgroundImage(UIImage.FromBundle(IndiacatorEmptyImagePath),
                                                                  UIControlState.Normal);

                    myUsualsImageView.Image = UIImage.FromBundle(ThubnailEmptyImagePath);

                    this.usualsImageActivityIndicator.StopAnimating();
                    this.usualsImageActivityIndicator.Alpha = 0.0f;
                }
            }
            else
            {
                myUsualsLabel.TextColor = UIColorExtensions.GaltatiaMediumGrey();
                myUsualsCaptionLabel.TextColor = UIColorExtensions.GaltatiaMediumGrey();
                usualsEmptyLbl.Hidden = false;
                myUsualsAccessory.Hidden = true;
                myUsualsButton.Enabled = false;

                myUsualsCountButton.SetBackgroundImage(UIImage.FromBundle(IndiacatorEmptyImagePath),
                                                              UIControlState.Normal);

                myUsualsImageView.Image = UIImage.FromBundle(ThubnailEmptyImagePath);

                this.usualsImageActivityIndicator.StopAnimating();
                this.usualsImageActivityIndicator.Alpha = 0.0f;
            }
            usualsErrorImageView.Hidden = true;
        }

        /// <summary>
        /// Usuals version of UpdateFavoritesError; for NoProducts it uses the second-order message.
        /// </summary>
        public void UpdateUsualsError(ActionResponse response)
        {
            if (response.ResponseVO.StatusCode == (int)ApplicationMessages.NoProducts)
            {
                usualsErrorImageView.Hidden = true;
                usualsEmptyLbl.TextColor = UIColorExtensions.GaltatiaTextBlue();
                usualsEmptyLbl.Text = GroceryResources.Avocado_Available_After_Your_SecondOrder;
                myUsualsImageView.Image = UIImage.FromBundle(ThubnailEmptyImagePath);
            }
            else
            {
                usualsErrorImageView.Hidden = false;
                usualsEmptyLbl.TextColor = UIColorExtensions.GaltatiaMediumGrey();
                usualsEmptyLbl.Text = GroceryResources.AVOCADO_USUALS_FAIL_MESSAGE;
                myUsualsImageView.Image = null;
            }

            this.usualsImageActivityIndicator.StopAnimating();
            this.usualsImageActivityIndicator.Alpha = 0.0f;
        }


        /// <summary>
        /// Each tap builds a new UsualsProvider instead of reusing the delegate's, and pushes the
        /// list, animated, onto the app delegate's navigation controller. It only fires while the
        /// button is enabled.
        /// </summary>
        public void HandleMyUsualButtonPressed(object sender, EventArgs e)
        {
            var myUsuals = new MyUsualsViewController(new UsualsProvider());
            GaltatiaAppDelegate.Instance().NavController.PushViewController(myUsuals, true);
        }

        /// <summary>
        /// Same as the usuals handler, but with a new FavouritesProvider and the favourites list.
        /// </summary>
        public void HandleFavouritesButtonPressed(object sender, EventArgs e)
        {
            var favouritesCtrl = new FavouritesViewController(new FavouritesProvider());
            GaltatiaAppDelegate.Instance().NavController.PushViewController(favouritesCtrl, true);
        }

        /// <summary>
        /// Runs when the download finishes, with an image or with an error, and hides the spinner.
        /// Views are changed through InvokeOnMainThread because UIKit must be updated on the main
        /// thread, and the callback's thread is not assumed.
        /// </summary>
        private void HandleSDWebImageCompletionHandlerUsuals(UIImage image, NSError error, SDImageCacheType cacheType, NSUrl imageUrl)
        {
           if (this.usualsImageActivityIndicator != null)
            {
                this.InvokeOnMainThread(() =>
                {
                    this.usualsImageActivityIndicator.Alpha = 0.0f;
                    this.usualsImageActivityIndicator.StopAnimating();
                });
            }
        }

        /// <summary>
        /// Runs on every progress report, so the spinner is shown and restarted again and again
        /// during one download; the size arguments are ignored.
        /// </summary>
        private void HandleSDWebImageDownloaderProgressHandlerUsuals(int receivedSize, int expectedSize)
        {
            if (this.usualsImageActivityIndicator != null)
            {
                this.InvokeOnMainThread(() =>
                {
                    this.usualsImageActivityIndicator.Alpha = 1.0f;
                    this.usualsImageActivityIndicator.StartAnimating();
                });
            }
        }

        /// <summary>
        /// Favourites version of the usuals completion handler.
        /// </summary>
        private void HandleSDWebImageCompletionHandlerFavourites(UIImage image, NSError error, SDImageCacheType cacheType, NSUrl imageUrl)
        {
            if (this.favouriteImageActivityIndicator != null)
            {
                this.InvokeOnMainThread(() =>
                {
                    this.favouriteImageActivityIndicator.Alpha = 0.0f;
                    this.favouriteImageActivityIndicator.StopAnimating();
                });
            }
            
        }

        /// <summary>
        /// Favourites version of the usuals progress handler. The null check covers a cell whose
        /// indicators were never created.
        /// </summary>
        private void HandleSDWebImageDownloaderProgressHandlerFavourites(int receivedSize, int expectedSize)
        {

            if (this.favouriteImageActivityIndicator != null)
            {
                this.InvokeOnMainThread(() =>
                {
                    this.favouriteImageActivityIndicator.Alpha = 1.0f;
                    this.favouriteImageActivityIndicator.StartAnimating();
                });
            }
        }
    }
}
