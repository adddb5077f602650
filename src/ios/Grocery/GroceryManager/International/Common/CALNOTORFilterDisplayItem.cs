namespace Grocery.Common
{
	/// <summary>
	/// International Grocery Home Service filter display item.
	/// </summary>
	public class CALNOTORFilterDisplayItem
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Grocery.Common.CALNOTORFilterDisplayItem"/> class.
		/// </summary>
		/// <param name="facetCategory">Facet category.</param>
		/// <param name="facetName">Facet name.</param>
		/// <param name="facetIndex">Facet index.</param>
		/// <param name="facetBinCount">Facet bin count.</param>
		/// <param name="isSelected">Whether the facet is selected.</param>
		public CALNOTORFilterDisplayItem(string facetCategory, string facetName, int facetIndex, int facetBinCount, bool isSelected)
		{
			// Instances are built by CALNOTORFilterSectionDisplayItem. FacetIndex there is the
			// facet's position in its category list before the selected-first reordering. It is
			// always 0 for the promotion item.
			FacetCategory = facetCategory;
			FacetName = facetName;
			FacetIndex = facetIndex;
			FacetBinCount = facetBinCount;
			// Only IsSelected can change after construction, so a display item can be toggled
			// without rebuilding it.
			IsSelected = isSelected;
		}

		/// <summary>
		/// Gets the facet category.
		/// </summary>
		/// <value>The facet category.</value>
		public string FacetCategory { get; private set; }

		/// <summary>
		/// Gets the facet name.
		/// </summary>
		/// <value>The facet name.</value>
		public string FacetName { get; private set; }

		/// <summary>
		/// Gets the index of the facet.
		/// </summary>
		/// <value>The index of the facet.</value>
		public int FacetIndex { get; private set; }

		/// <summary>
		/// Gets the facet bin count.
		/// </summary>
		/// <value>The facet bin count.</value>
		public int FacetBinCount { get; private set; }
		
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Grocery.Common.CALNOTORFilterDisplayItem"/> is selected.
		/// </summary>
		/// <value><c>true</c> if is selected; otherwise, <c>false</c>.</value>
		public bool IsSelected { get; set; }
	}
}
