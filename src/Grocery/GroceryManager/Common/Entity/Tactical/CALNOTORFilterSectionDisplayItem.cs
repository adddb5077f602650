using System.Collections.Generic;
using CCube.Grocery.Entity.Tactical;
using Grocery.Resources;

namespace Grocery.Common
{
	/// <summary>
	/// International Grocery Home Service filter display item. This class is used
	/// add an extra layer between the CALNOTORFilterSelectedState, which reflects the 
	/// structure of the facets list that is
	/// returned from the shopping catergory service, and the display of that data. The reason
	/// for this is that the display has clearly defined sections (depends what options are available for the category),
	/// that are sorted in a manner required for display. This class therefore reflects
	/// that layout.
	/// </summary>
	public class CALNOTORFilterSectionDisplayItem
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Grocery.Common.CALNOTORFilterSectionDisplayItem"/> class.
		/// </summary>
		/// <param name="facetCategory">Facet category.</param>
		public CALNOTORFilterSectionDisplayItem(FacetCategoryEntity facetCategory)
		{
			// Defaults stand for a section with no header and no items, which a null category
			// keeps.
			SectionTitle = string.Empty;
			HasSectionHeader = false;
			SectionBinCount = 0;
			IsExpanded = false;
			FilterDisplayItems = new List<CALNOTORFilterDisplayItem>();

			if (facetCategory != null)
			{
				// This is the number of facets in the category, not the sum of their bin counts.
				SectionBinCount = facetCategory.Facets.Count;

				// based on the category, we need to determine the section title and display layout
				if (facetCategory.Category == "Department")
				{
					HasSectionHeader = true;
					SectionTitle = GroceryResources.DepartmentFacetName;
				}
				else if (facetCategory.Category == "Aisle")
				{
					HasSectionHeader = true;
					SectionTitle = GroceryResources.AisleFacetName;
				}
				else if (facetCategory.Category == "Shelf")
				{
					HasSectionHeader = true;
					SectionTitle = GroceryResources.ShelfFacetName;
				}
				else if (facetCategory.Category == "Promotion")
				{
					// A promotion section shows only its first facet, under the promotion resource
					// name with index 0, and returns early. With no facets it falls through to the
					// loops, which add nothing.
					HasSectionHeader = false;

					if (facetCategory.Facets.Count > 0)
					{
						FacetEntity facet = facetCategory.Facets[0];
						CALNOTORFilterDisplayItem displayItemPromotion = new CALNOTORFilterDisplayItem(facetCategory.Category, GroceryResources.PromotionFacetName, 0,
                            facet.BinCount, facet.IsSelected);
						
						FilterDisplayItems.Add(displayItemPromotion);
						return;
					}
				}
                else if (facetCategory.Category == "Brand")
                {
                    // Any other category keeps no header and an empty title but still lists its
                    // facets below.
                    HasSectionHeader = true;
                    SectionTitle = GroceryResources.BrandFacetName;
                }

				// selected facets first
				for (int i = 0; i < facetCategory.Facets.Count; i++)
				{
					FacetEntity facet = facetCategory.Facets[i];
					if (facet.IsSelected)
					{
						CALNOTORFilterDisplayItem displayItem = new CALNOTORFilterDisplayItem(facetCategory.Category, facet.FacetName, i, facet.BinCount, true);
						FilterDisplayItems.Add(displayItem);
					}
				}

				// now sort the rest
				for (int i = 0; i < facetCategory.Facets.Count; i++)
				{
					FacetEntity facet = facetCategory.Facets[i];
					if (facet.IsSelected == false)
					{
						CALNOTORFilterDisplayItem displayItem = new CALNOTORFilterDisplayItem(facetCategory.Category, facet.FacetName, i, facet.BinCount, false);
						FilterDisplayItems.Add(displayItem);
					}
				}
			}
		}

		/// <summary>
		/// Gets the section title.
		/// </summary>
		/// <value>The section title.</value>
		public string SectionTitle { get; private set; }
		
		/// <summary>
		/// Gets a value indicating whether this <see cref="Grocery.Common.CALNOTORFilterSectionDisplayItem"/> has section header.
		/// </summary>
		/// <value><c>true</c> if this instance has section header; otherwise, <c>false</c>.</value>
		public bool HasSectionHeader { get; private set; }

		/// <summary>
		/// Gets the section bin count.
		/// </summary>
		/// <value>The section bin count.</value>
		public int SectionBinCount { get; private set; }

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Grocery.Common.CALNOTORFilterSectionDisplayItem"/> is expanded.
		/// </summary>
		/// <value><c>true</c> if is expanded; otherwise, <c>false</c>.</value>
		public bool IsExpanded { get; set; }

		/// <summary>
		/// Gets the filter display items.
		/// </summary>
		/// <value>The filter display items.</value>
		public List<CALNOTORFilterDisplayItem> FilterDisplayItems { get; private set; }
	}
}
