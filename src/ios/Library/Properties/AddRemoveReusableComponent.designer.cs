using System;

namespace AddRemoveReuseableComponent {
	partial class AddRemoveReusableComponent {
		MonoTouch.UIKit.UIImageView quantityFieldBackgroundImageView;
		MonoTouch.UIKit.UILabel quantityField;
		MonoTouch.UIKit.UILabel inBasketLabel;
		MonoTouch.UIKit.UIButton addButton;
		MonoTouch.UIKit.UIButton removeButton;
		bool inBasket;
		int quantity;
		int max;
		IAddRemoveDelegate addRemoveDelegate;
		bool animate;
		bool removeButtonState;
		bool addButtonState;
		readonly System.Drawing.SizeF addButtonSize = new System.Drawing.SizeF(55f, 31f);
		readonly System.Drawing.SizeF removeButtonSize = new System.Drawing.SizeF(30f, 31f);

		public AddRemoveReusableComponent (IntPtr ptr) : base (ptr) {
		}

		public AddRemoveReusableComponent () : base () {
		}

		#region -= private methods =-

		void SetMax (int maximum) {
			max = maximum == 0 ? 99 : maximum;
		}

		#endregion
	}
}
