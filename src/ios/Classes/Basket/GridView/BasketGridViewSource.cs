/*
 * Feeds a one-section basket collection view from IBasketTableViewSourceInterface: one
 * BasketGridViewCell per basket item, plus a surcharge supplementary view. Tapping the surcharge
 * info button asks the interface to push the surcharge information screen. Both cell identifiers
 * must already be registered with the collection view for dequeuing to succeed.
 */
using System;

using MonoTouch.Foundation;
using MonoTouch.UIKit;
using CCube.Grocery.Entity.Tactical;
using Galtatia.iOS.UI;
using Grocery.Resources;


namespace Grocery.iOS
{
	public class BasketGridViewSource:UICollectionViewSource
	{
		#region Members

		private IBasketTableViewSourceInterface basketCollectionViewSourceInterface=null;
		string surchargeHeaderText= string.Empty;

		#endregion

		#region Constructors
		
		public BasketGridViewSource(IBasketTableViewSourceInterface basketCollectionViewSourceInterface)
		{
			this.basketCollectionViewSourceInterface = basketCollectionViewSourceInterface;
		}
		
		#endregion
			
		#region Utility Methods

			public override int NumberOfSections(UICollectionView collectionView)
       		{
				return 1;
       		}

			public override int GetItemsCount(UICollectionView collectionView, int section)
			{
				return basketCollectionViewSourceInterface.GetBasketItemsCount();			
			}

			public override UICollectionViewCell GetCell(UICollectionView collectionView, NSIndexPath indexPath)
			{
				NSString cellIdentifier = new NSString("BasketGridViewCell");

				// Dequeuing with an index path always returns a cell for a registered identifier.
				// The cast assumes BasketGridViewCell is the class registered for it.
				BasketGridViewCell cell = (BasketGridViewCell)collectionView.DequeueReusableCell(cellIdentifier,indexPath);

				// Row indexes map straight to basket item indexes in the interface.
				cell.Initialise(basketCollectionViewSourceInterface.GetBasketItemForIndex(indexPath.Row));
				cell.SetAccessibilityId("product_img");
				return cell;
			}
		
			public override UICollectionReusableView GetViewForSupplementaryElement(UICollectionView collectionView,
        		NSString elementKind, NSIndexPath indexPath)
			{
				NSString cellIdentifier = new NSString("SurchargeViewGridCell");
			
				// Every supplementary element kind is answered with a SurchargeViewGridCell,
				// whatever elementKind is.
				SurchargeViewGridCell cell = (SurchargeViewGridCell)collectionView.DequeueReusableSupplementaryView(elementKind,cellIdentifier,indexPath);
				// The surcharge text is fetched again each time the view is supplied, so a reused
				// view shows the current message.
				surchargeHeaderText = basketCollectionViewSourceInterface.SurchargeHeaderText();
				cell.Initialize(UIColorExtensions.GaltatiaGreyBackground(),SurchargeInfoButtonTapped);
				cell.UpdateSurchargeMessage(surchargeHeaderText);
			
				return cell;
			}
		
			public void SurchargeInfoButtonTapped(object sender, EventArgs e)
			{
				basketCollectionViewSourceInterface.PushSurchargeInformationViewController();
			}		
		#endregion		
	}
}
