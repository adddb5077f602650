/*
 * Modal screen for choosing the app language. It fills the description labels from resource
 * strings keyed by culture name and shows SetLanguageTableSource, acting as that table's delegate.
 * After a selection it may switch the application language, then tells its own delegate it is
 * done. Finally it asks the container to rebuild the basket and the amend bar.
 */
using System;
using System.Text;
using System.Drawing;

using MonoTouch.Dialog;
using MonoTouch.UIKit;
using MonoTouch.Foundation;

using Grocery.Common;
using Grocery.Resources;

using Galtatia.iOS.UI;

namespace Grocery.iOS
{
	[Register ("SetLanguageViewController")]
	public partial class SetLanguageViewController : GaltatiaModalViewController, ISetLanguageTableSourceDelegate
	{
		ISetLanguageDelegate setLanguageDelegate;
		/// <summary>
		/// Resource key pattern. A culture name of "xx-YY" becomes the key
		/// "LanguageDescription-xx-YY".
		/// </summary>
		const string LanguageFormat = "LanguageDescription-{0}";

		public SetLanguageViewController (ISetLanguageDelegate languageDelegate) : base ("SetLanguageViewController", null)
		{
			setLanguageDelegate = languageDelegate;
		}

		public override void DidReceiveMemoryWarning ()
		{
			// Releases the view if it doesn't have a superview.
			base.DidReceiveMemoryWarning ();
		}
		
		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			Title = GroceryResources.SetLanguageTitle;

			ILanguageController languageController = GroceryIOC.Resolve<ILanguageController>();
			var defaultLanguage = languageController.DefaultLanguage();
            var otherLanguage = languageController.OtherLanguage();
            string defaultFormatKey = String.Format(LanguageFormat, defaultLanguage.CultureName);
			string otherFormatKey = String.Format(LanguageFormat, otherLanguage.CultureName);

			// Both lookups use the current resource culture, so the text follows the language
			// currently in use.
			englishDescription.Text = GroceryResources.ResourceManager.GetString(otherFormatKey, GroceryResources.Culture);
            otherDescription.Text = GroceryResources.ResourceManager.GetString(defaultFormatKey , GroceryResources.Culture);

			tableView.Source = new SetLanguageTableSource (this);

			// A 1-point strip placed just above the table, using the same image as the
			// selected-cell background.
			UIImageView topColorView = new UIImageView (new RectangleF(0.0f, tableView.Frame.Top-1, View.Bounds.Width, 1.0f));
			topColorView.Image = UIImage.FromBundle ("Galtatia.UI/General/subnav_background.png").CreateResizableImage (new UIEdgeInsets (0.0f, 0.0f, 2.0f, 0.0f));
			View.AddSubview (topColorView);

			leftNavigationButton.Hidden = true;
		}
		
		/// <summary>
		/// Called by the table source when a row is tapped.
		/// </summary>
		public void LanguageSelected (DisplayLanguage displayLanguage)
		{
			Language languageSelected = null;
			ILanguageController languageController = GroceryIOC.Resolve<ILanguageController>();
            IGroceryController groceryController = GroceryIOC.Resolve<IGroceryController>();
			
			switch (displayLanguage)
			{
				case DisplayLanguage.Other:
					languageSelected = languageController.OtherLanguage();
					break;
				case DisplayLanguage.Default:
				// Any value other than Other falls back to the default language.
				default:
					languageSelected = languageController.DefaultLanguage();
					break;
			}

            Language defaultLanguage = languageController.DefaultLanguage();

            // The switch call is made only when the chosen culture differs from the default.
            // Picking the default language never calls it.
            if (languageSelected.CultureName != defaultLanguage.CultureName)
            {
                groceryController.SwitchApplicationLanaguage(languageSelected.CultureName); 
            }

			// These steps run whether or not the language changed. The delegate is told first,
			// then the basket view and amend bar are rebuilt.
			setLanguageDelegate.SetLanguageViewDone();

			AppDelegate.Instance ().GroceryContainerViewController.ReloadBasketViewController ();
			AppDelegate.Instance ().GroceryContainerViewController.RecreateAmendBar ();
		}
	}
}
