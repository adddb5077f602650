/*
 * Records which of three product filters (favourite, new, special offer) are selected. The class
 * can copy its flags from another selection and compare itself with one.
 */
namespace Grocery.Common
{
	public class FilterSelectedState : IFilterSelectedState
	{
        bool favourite;
        bool newProduct;
        bool specialOffer;

		public FilterSelectedState ()
		{
            favourite = false;
            newProduct = false;
            specialOffer = false;
		}
        
        public FilterSelectedState (bool favouriteSelected, bool newProductSelected, bool specialOfferSelected)
		{
            favourite = favouriteSelected;
            newProduct = newProductSelected;
            specialOffer = specialOfferSelected;
		}

        public void Initialise (IFilterSelectedState selectedState)
        {
            // Copies only from another FilterSelectedState; null or any other IFilterSelectedState
            // implementation leaves the current flags unchanged.
            if (selectedState != null)
            {
                FilterSelectedState sstate = selectedState as FilterSelectedState;
                if (sstate != null)
                {
                    favourite = sstate.Favourite;
                    newProduct = sstate.NewProduct;
                    specialOffer = sstate.SpecialOffer;
                }
            }
        }
        
        #region IFilterSelectedState

        public bool Favourite
        {
            get 
            {
                return favourite;
            }
            set 
            {
                favourite = value;
            }
        }

        public bool NewProduct
        {
            get 
            {
                return newProduct;
            }
            set 
            {
                newProduct = value;
            }
        }

        public bool SpecialOffer
        {
            get 
            {
                return specialOffer;
            }
            set 
            {
                specialOffer = value;
            }
        }


        /// <summary>
        /// This overload takes IFilterSelectedState, so it does not override object.Equals and does
        /// not affect hashing or default equality checks.
        /// </summary>
        public bool Equals (IFilterSelectedState selectedState)
        {
            // Returns true only when the other object is a FilterSelectedState with all three
            // flags equal; null or another implementation gives false.
            if (selectedState != null)
            {
                FilterSelectedState state = selectedState as FilterSelectedState;
                if (state != null)
                {
                    return (this.favourite == state.Favourite && this.newProduct == state.NewProduct && this.specialOffer == state.SpecialOffer);
                }
            }

            return false;
        }

		#endregion
	}
}
