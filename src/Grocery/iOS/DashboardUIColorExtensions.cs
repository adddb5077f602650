/*
 * Gathers the dashboard's colours and corner radii as static methods, so views ask for a named
 * value instead of repeating numbers. Most colours come from UIColorExtensions.CreateColor with
 * three values or from a named Galtatia colour. A few simply return another method's result, so
 * they change together. Every member is static, so callers never need the public constructor.
 */
using Galtatia.iOS.UI;
using MonoTouch.UIKit;



namespace Grocery.iOS
{
    public class DashboardUIColorExtensions
    {
        public DashboardUIColorExtensions()
        {
        }

        /// <summary>
        /// Background for dashboard table views, built from three values like most colours here.
        /// </summary>
        public static UIColor DashboardTableViewBackground()
        {
            return UIColorExtensions.CreateColor (217, 217, 225);
        }

        public static UIColor DashboardContextualCellBackground()
        {
            return UIColor.White;
        }

        public static UIColor DashboardContextualCellHeaderBackgroundBooked()
		{
			return UIColorExtensions.CreateColor(227,241,225);
		}

		public static UIColor DashboardContextualCellHeaderBackgroundAmend()
		{
			return UIColorExtensions.CreateColor(254,250,219);
		}

		/// <summary>
		/// Returns the loading header colour, so changing
		/// DashboardContextualCellHeaderBackgroundLoading also changes this header.
		/// </summary>
		public static UIColor DashboardSpecialOffersHeaderBackground()
		{
		    return DashboardContextualCellHeaderBackgroundLoading ();
		}

		public static UIColor DashboardContextualCellHeaderBackgroundLoading()
		{
			return UIColorExtensions.CreateColor(238, 238, 238);
		}
        
        public static UIColor DashboardContextualCellHeaderBackground()
        {
			return UIColorExtensions.GaltatiaPaleBlueColor();
        }
        
        public static UIColor DashboardContextualCellHeaderDropShadow1()
        {
            return UIColorExtensions.CreateColor(178, 178, 178);
        }
        
        public static UIColor DashboardContextualCellHeaderDropShadow2()
        {
            return UIColorExtensions.CreateColor(229, 229, 229);
        }
        
        public static UIColor DashboardContextualCellHeaderColor()
        {
			return UIColorExtensions.CreateColor (0, 83, 159);
        }

        public static UIColor DashboardCellDropShadow()
        {
            return UIColorExtensions.CreateColor (152, 152, 158);
        }

        public static UIColor DashboardButtonDropShadow()
        {
            return UIColorExtensions.CreateColor (102, 102, 102);
        }

        public static UIColor DashboardCellDropShadow2()
        {
            return UIColorExtensions.CreateColor (195, 195, 202);
        }

        public static UIColor DashboardSearchBarShadow()
        {
            return UIColorExtensions.CreateColor (184, 184, 191);
        }

        public static UIColor DashboardSearchBarShadow2()
        {
            return UIColorExtensions.CreateColor (206, 206, 214);
        }

        /// <summary>
        /// The Alt pair swaps roles: the blue used here as the normal background becomes the Alt
        /// text colour, while the Alt background is a pale value.
        /// </summary>
        public static UIColor DashboardCTABackground()
        {
            return UIColorExtensions.GaltatiaBlue();
        }
        
        public static UIColor DashboardCTABackgroundAlt ()
        {
            return UIColorExtensions.CreateColor(237,237,247);
        }
        
        public static UIColor DashboardCTAColor()
        {
            return UIColorExtensions.TextWhiteColor();
        }

        public static UIColor DashboardCTAColorAlt()
        {
            return UIColorExtensions.GaltatiaBlue();
        }
        
        /// <summary>
        /// Follows DashboardContextualCellHeaderBackground, so both stay the same pale blue
        /// together.
        /// </summary>
        public static UIColor DashboardCarouselInfoPanelBackgroundColor ()
        {
            return DashboardContextualCellHeaderBackground ();
        }
        
        /// <summary>
        /// Repeats the booked header's three values, as FavouritesArrowColorSelected does, but each
        /// is a separate literal, so editing one of the three leaves the other two unchanged.
        /// </summary>
        public static UIColor DashboardCarouselInfoPanelBackgroundColorSelected ()
        {
            return UIColorExtensions.CreateColor (227, 241, 225);
        }
        public static UIColor FavouritesArrowColorSelected()
        {
            return UIColorExtensions.CreateColor (227, 241, 225);
        }

        public static UIColor FavouritesArrowColor()
        {
            return UIColorExtensions.GaltatiaSegmentedBlue();
        }

        /// <summary>
        /// All three radii are 2.0 but written as separate literals, so changing one leaves the
        /// other two at 2.0.
        /// </summary>
        public static float DashboardCellOuterCornerRadius()
        {
            return 2.0f;
        }

        public static float DashboardCellUIItemCornerRadius()
        {
            return 2.0f;
        }

        public static float DashboardCellButtonCornerRadius()
        {
            return 2.0f;
        }


		/// <summary>
		/// The guest welcome panel draws both of its 0.5-point divider lines in this colour.
		/// </summary>
		public static UIColor DashboardCellBorderColor()
		{
			return UIColorExtensions.CreateColor(204, 204, 204);
		}

        
    }
}
