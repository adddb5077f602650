/*
 * Holds a filter state as its own list of facet categories, rebuilt from a service response or
 * from another state, and turns that list into display sections. Both constructors and Initialise
 * go through one rebuild step that creates fresh category objects and new facet objects.
 * CreateDisplayItems then picks categories by name in a fixed order for the UI.
 */
using System.Collections.Generic;
using CCube.Grocery.Entity.Tactical;

namespace Grocery.Common
{
	/// <summary>
	/// International Grocery Home Service Filter selected state. This class contains
	/// a list of the facet categories returned form the shopping list service.
	/// </summary>
	public class CALNOTORFilterSelectedState : IFilterSelectedState
	{
		/// <summary>
		/// Starts empty, so FacetCategories is never null, even after the parameterless constructor
		/// or a null input.
		/// </summary>
		private List<FacetCategoryEntity> facetCategories = new List<FacetCategoryEntity>();

		public CALNOTORFilterSelectedState()
		{
		}
		
		public CALNOTORFilterSelectedState(IEnumerable<FacetCategoryEntity> facets)
		{
			InitialiseWithFacetCategories(facets);
		}

		public List<FacetCategoryEntity> FacetCategories
		{
			get
			{
				return facetCategories;
			}
		}

		private void InitialiseWithFacetCategories(IEnumerable<FacetCategoryEntity> facets)
		{
			// A null input keeps the current list; otherwise the list is replaced, not merged, so
			// earlier categories are dropped.
			if (facets != null)
			{
				facetCategories = new List<FacetCategoryEntity>();

				foreach (FacetCategoryEntity facetCategory in facets)
				{
					FacetCategoryEntity newFacetCategory = new FacetCategoryEntity();
					newFacetCategory.Category = facetCategory.Category;
					facetCategories.Add(newFacetCategory);
					
					foreach (FacetEntity facet in facetCategory.Facets)
					{
						// Facets are added in source order, and the display section later uses
						// that position as each facet's index.
						FacetEntity newFacet = new FacetEntity(facet);
						newFacetCategory.Facets.Add(newFacet);
					}
				}
			}
		}

		public void Initialise(IFilterSelectedState selectedState)
		{
			if (selectedState != null)
			{
				// A state of any other type is ignored and leaves this one unchanged.
				CALNOTORFilterSelectedState igHomeServiceSelectedState = selectedState as CALNOTORFilterSelectedState;
				if (igHomeServiceSelectedState != null)
				{
					InitialiseWithFacetCategories(igHomeServiceSelectedState.FacetCategories);
				}
			}
		}

		public bool Equals(IFilterSelectedState selectedState)
		{
			// Returns false for every argument, including this same instance.
			return false;
		}

		public List<CALNOTORFilterSectionDisplayItem> CreateDisplayItems()
		{
			List<CALNOTORFilterSectionDisplayItem> filterSectionDisplayItems = new List<CALNOTORFilterSectionDisplayItem>();

			// promotion first
			FacetCategoryEntity facetCategory = facetCategories.Find(i => { return (i.Category == "Promotion"); });

			if (facetCategory != null)
			{
				CALNOTORFilterSectionDisplayItem filterSectionDisplayItem = new CALNOTORFilterSectionDisplayItem(facetCategory);
				filterSectionDisplayItems.Add(filterSectionDisplayItem);
			}
		
			facetCategory = facetCategories.Find(i => { return (i.Category == "Department"); });

			if (facetCategory != null)
			{
				CALNOTORFilterSectionDisplayItem filterSectionDisplayItem = new CALNOTORFilterSectionDisplayItem(facetCategory);
				filterSectionDisplayItems.Add(filterSectionDisplayItem);
			}

			facetCategory = facetCategories.Find(i => { return (i.Category == "Aisle"); });
			
			if (facetCategory != null)
			{
				CALNOTORFilterSectionDisplayItem filterSectionDisplayItem = new CALNOTORFilterSectionDisplayItem(facetCategory);
				filterSectionDisplayItems.Add(filterSectionDisplayItem);
			}

			facetCategory = facetCategories.Find(i => { return (i.Category == "Shelf"); });

			if (facetCategory != null)
			{
				CALNOTORFilterSectionDisplayItem filterSectionDisplayItem = new CALNOTORFilterSectionDisplayItem(facetCategory);
				filterSectionDisplayItems.Add(filterSectionDisplayItem);
			}

            facetCategory = facetCategories.Find(i => { return (i.Category == "Brand"); });

            if (facetCategory != null)
            {
                CALNOTORFilterSectionDisplayItem filterSectionDisplayItem = new CALNOTORFilterSectionDisplayItem(facetCategory);
                filterSectionDisplayItems.Add(filterSectionDisplayItem);
            }

			return filterSectionDisplayItems;
		}
	}
}
