/*
 * Feeds the basket table from IBasketTableViewSourceInterface. It adds an optional one-row
 * surcharge section above the basket items. NumberOfSections reads ShouldShowSurcharge and caches
 * it in showSurchargeCell, and RowsInSection, GetCell and GetHeightForRow all rely on that cached
 * flag, so the table must call NumberOfSections first on each reload. Item rows have variable
 * height, and GetCell and GetHeightForRow must compute it the same way. Scrolling reports the old
 * and new offsets to the interface.
 */
using System;
using System.Drawing;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using Galtatia.iOS.UI;
using Grocery.Dashboard;
using Grocery.Resources;

namespace Grocery.iOS
{
	public class BasketTableViewSource:UITableViewSource
	{
		#region Members

		/// <summary>
		/// The vertical content offset from the previous Scrolled call, starting at 0.
		/// </summary>
		private float lastOffset = 0;
		/// <summary>
		/// Set only by NumberOfSections. When true, section 0 is the surcharge row and section 1
		/// holds the items.
		/// </summary>
		bool showSurchargeCell = false;
		string surchargeHeaderText= string.Empty;
		private IBasketTableViewSourceInterface basketTableViewSourceInterface=null;
		
		#endregion
		
		#region Constructors
		
		public BasketTableViewSource(IBasketTableViewSourceInterface basketTableViewSourceInterface)
		{
			this.basketTableViewSourceInterface = basketTableViewSourceInterface;
		}
		
		#endregion
		
		#region Utility Methods

			public override int NumberOfSections (UITableView tableView)
			{
					showSurchargeCell = basketTableViewSourceInterface.ShouldShowSurcharge();
					if(showSurchargeCell)
					{
						return 2;
					}
					else
					{
						return 1;
					}
			}

		
			public override int RowsInSection (UITableView tableview, int section)
			{
				if(showSurchargeCell)
				{
					// The surcharge section always has exactly one row.
					if(section==0)
					{
						 return 1;
					}
					else
					{
						return basketTableViewSourceInterface.GetBasketItemsCount();
					}
				
				}
				else
				{
					return basketTableViewSourceInterface.GetBasketItemsCount();
				}
			}
		
			public override UITableViewCell GetCell (UITableView tableView, MonoTouch.Foundation.NSIndexPath indexPath)
			{
			
				if(showSurchargeCell && indexPath.Section==0)
				{
					// The surcharge cell is created fresh each time rather than dequeued.
					SurchargeViewCell surchargeViewCell = SurchargeViewCell.Create();
					surchargeViewCell.Initialize(UIColorExtensions.GaltatiaGreyBackground(),SurchargeButtonTapped);
					surchargeHeaderText = basketTableViewSourceInterface.SurchargeHeaderText();
					surchargeViewCell.UpdateSurchargeMessage(surchargeHeaderText);			
					return surchargeViewCell;
				}
				else
				{
					// When the interface reports no basket items, a plain centred grey cell is
					// returned instead of an item cell.
					if(basketTableViewSourceInterface.GetBasketItemsCount()==0)
					{
						UITableViewCell cell = tableView.DequeueReusableCell ("nilCell");
						if (cell == null)
						{
							cell = new UITableViewCell (UITableViewCellStyle.Default, "nilCell");
						}
						
						cell.TextLabel.Text = string.Empty;
						
						//DEf179
						if(indexPath.Row == 4)
						{
							if(basketTableViewSourceInterface.IsBasketItemsProductsDownloaded())
							{
								cell.TextLabel.Text = GroceryResources.No_Products_Found_Message;
							}
							else
							{
								cell.TextLabel.Text = GroceryResources.Downloading_products_Message;
							}
						}
						
						cell.TextLabel.TextAlignment = UITextAlignment.Center;
						cell.TextLabel.TextColor = UIColor.FromRGB(0.478f, 0.478f, 0.478f);
						cell.TextLabel.Font = UIFont.BoldSystemFontOfSize(16f);
						cell.SelectionStyle = UITableViewCellSelectionStyle.None;
						return cell;
						
					}
					else
					{
						BasketTableViewCell cell = (BasketTableViewCell)tableView.DequeueReusableCell(new NSString("BasketTableViewCell"), indexPath);
			
						// A reused cell keeps its one-time setup, so the initialised flag stops
						// the delegate and fields from being set up twice.
						if (!cell.initialised)
						{
							cell.initialised = true;
							cell.InitialiseCellWithDelegate(basketTableViewSourceInterface);
							cell.SelectionStyle = UITableViewCellSelectionStyle.None;
							cell.SetUpFields();
							cell.BackgroundColor = UIColor.Clear;
						}
						
						float height = 121;
						SizeF messageSize = basketTableViewSourceInterface.GetLabelSizeForBasketItemMessageAtIndex(indexPath.Row);
						
						//Def504
						//------------------------------
						// making sure the message label is not too thin
						//------------------------------
						if(messageSize.Height < 35 && messageSize.Height >0)
						{
							messageSize.Height = 35;
						}
						
						// The frame height uses the same formula as GetHeightForRow, so the cell's
						// contents match its row.
						cell.Frame = new RectangleF(cell.Frame.X,cell.Frame.Y,cell.Frame.Width,height+ messageSize.Height);
						cell.UpdateCell(basketTableViewSourceInterface.GetBasketItemForIndex(indexPath.Row),indexPath);
						cell.SetMessageLabelSize(messageSize,cell.Frame);
						cell.SelectionStyle = UITableViewCellSelectionStyle.None;
						return cell;
					
					}
				
					
				}
				
			}
		
			public override float GetHeightForRow (UITableView tableView, MonoTouch.Foundation.NSIndexPath indexPath)
			{
				
				if(showSurchargeCell && indexPath.Section==0)
				{
					// Fixed heights: 35 for the surcharge row and 44 for the empty-basket
					// placeholder rows.
					return  35.0f;
				}
				else
				{
					if(basketTableViewSourceInterface.GetBasketItemsCount()==0)
					{
						return 44.0f;
					}
					else
					{
						float height = 121;
						SizeF messageSize = basketTableViewSourceInterface.GetLabelSizeForBasketItemMessageAtIndex(indexPath.Row);
						//Def504
						//------------------------------
						// making sure the message label is not too thin
						//------------------------------
						if(messageSize.Height < 35 && messageSize.Height >0)
						{
							messageSize.Height = 35;
						}
						height += messageSize.Height;
						return height;
					}
				}
			}
		
			public override void Scrolled (UIScrollView scrollView)
			{
				// Passes the previous and current offsets so the interface can work out the scroll
				// direction and distance. The current offset is then saved for the next call.
				basketTableViewSourceInterface.Scrolled(lastOffset,scrollView.ContentOffset.Y);
				lastOffset = scrollView.ContentOffset.Y;
			}
		
			void SurchargeButtonTapped(object sender, System.EventArgs e)
			{
				basketTableViewSourceInterface.PushSurchargeInformationViewController();
			}			
			

		#endregion
	}
}
