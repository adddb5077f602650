// Stand-in for Xamarin.iOS (MonoTouch.UIKit): UIControl and the controls (UILabel, UIButton, UIImageView, UITextField, UITextView, UISegmentedControl, UIActivityIndicatorView, UIPageControl) - keep their state and raise their events.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using MonoTouch.Foundation;

namespace MonoTouch.UIKit
{
	public class UIControl : UIView
	{
		readonly List<KeyValuePair<UIControlEvent, EventHandler>> handlers = new List<KeyValuePair<UIControlEvent, EventHandler>> ();

		public UIControl () { }
		public UIControl (IntPtr handle) : base (handle) { }
		public UIControl (RectangleF frame) : base (frame) { }

		public virtual bool Enabled { get; set; } = true;
		public virtual bool Selected { get; set; }
		public virtual bool Highlighted { get; set; }
		public virtual UIControlContentHorizontalAlignment HorizontalAlignment { get; set; }

		public virtual UIControlState State {
			get {
				UIControlState state = UIControlState.Normal;
				if (!Enabled)
					state |= UIControlState.Disabled;
				if (Selected)
					state |= UIControlState.Selected;
				if (Highlighted)
					state |= UIControlState.Highlighted;
				return state;
			}
		}

		public void AddTarget (EventHandler notification, UIControlEvent events) { handlers.Add (new KeyValuePair<UIControlEvent, EventHandler> (events, notification)); }

		public void RemoveTarget (EventHandler notification, UIControlEvent events)
		{
			int i = handlers.FindLastIndex (h => h.Key == events && h.Value == notification);
			if (i >= 0)
				handlers.RemoveAt (i);
		}

		/// <summary>Raises the handlers of <paramref name="events"/>, as a touch or an edit would (only when the control is enabled).</summary>
		public virtual void SendActionForControlEvents (UIControlEvent events)
		{
			if (!Enabled)
				return;
			foreach (KeyValuePair<UIControlEvent, EventHandler> h in handlers.ToArray ())
				if ((h.Key & events) != 0)
					h.Value (this, EventArgs.Empty);
		}

		public event EventHandler TouchUpInside { add { AddTarget (value, UIControlEvent.TouchUpInside); } remove { RemoveTarget (value, UIControlEvent.TouchUpInside); } }
		public event EventHandler ValueChanged { add { AddTarget (value, UIControlEvent.ValueChanged); } remove { RemoveTarget (value, UIControlEvent.ValueChanged); } }
		public event EventHandler EditingDidBegin { add { AddTarget (value, UIControlEvent.EditingDidBegin); } remove { RemoveTarget (value, UIControlEvent.EditingDidBegin); } }
		public event EventHandler EditingChanged { add { AddTarget (value, UIControlEvent.EditingChanged); } remove { RemoveTarget (value, UIControlEvent.EditingChanged); } }
		public event EventHandler EditingDidEnd { add { AddTarget (value, UIControlEvent.EditingDidEnd); } remove { RemoveTarget (value, UIControlEvent.EditingDidEnd); } }
	}

	public class UILabel : UIView
	{
		public UILabel () { }
		public UILabel (IntPtr handle) : base (handle) { }
		public UILabel (RectangleF frame) : base (frame) { }

		public virtual string Text { get; set; }
		public virtual NSAttributedString AttributedText { get { return attributedText; } set { attributedText = value; Text = value?.Value; } }
		NSAttributedString attributedText;
		public virtual UIFont Font { get; set; } = UIFont.SystemFontOfSize (17);
		public virtual UIColor TextColor { get; set; } = UIColor.Black;
		public virtual UIColor HighlightedTextColor { get; set; }
		public virtual UIColor ShadowColor { get; set; }
		public virtual SizeF ShadowOffset { get; set; }
		public virtual UITextAlignment TextAlignment { get; set; }
		public virtual UILineBreakMode LineBreakMode { get; set; }
		public virtual int Lines { get; set; } = 1;
		public virtual bool AdjustsFontSizeToFitWidth { get; set; }
		public virtual bool Highlighted { get; set; }
		public virtual bool Enabled { get; set; } = true;
		public override bool CanBecomeFirstResponder { get { return false; } }

		/// <summary>A size for the text: half the point size per character, the line height per line; lines longer than <paramref name="size"/>'s width wrap when the label has more than one line.</summary>
		public override SizeF SizeThatFits (SizeF size)
		{
			UIFont font = Font ?? UIFont.SystemFontOfSize (17);
			float width = 0;
			int lines = 0;
			foreach (string line in (Text ?? "").Split ('\n')) {
				// UIKit measures the font's real glyphs, but this stub only estimates the size:
				// "Hello" at 17 points is 5 × 17 / 2 = 42.5 wide, so the result is 43 by ceil(17 ×
				// 1.2) = 21.
				float w = line.Length * font.PointSize / 2;
				int n = 1;
				if (size.Width > 0 && w > size.Width && Lines != 1) {
					n = (int) Math.Ceiling (w / size.Width);
					w = size.Width;
				}
				lines += n;
				width = Math.Max (width, w);
			}
			if (Lines > 0)
				lines = Math.Min (lines, Lines);
			return new SizeF ((float) Math.Ceiling (width), (float) Math.Ceiling (lines * font.LineHeight));
		}

		public override string ToString () { return "UILabel " + Text; }
	}

	public class UIButton : UIControl
	{
		readonly Dictionary<UIControlState, string> titles = new Dictionary<UIControlState, string> ();
		readonly Dictionary<UIControlState, UIColor> titleColors = new Dictionary<UIControlState, UIColor> ();
		readonly Dictionary<UIControlState, UIImage> images = new Dictionary<UIControlState, UIImage> ();
		readonly Dictionary<UIControlState, UIImage> backgroundImages = new Dictionary<UIControlState, UIImage> ();

		public UIButton () { }
		public UIButton (IntPtr handle) : base (handle) { }
		public UIButton (RectangleF frame) : base (frame) { }
		/// <summary>
		/// The type argument is ignored, so every button is built the same way; UIKit gives a
		/// button the look of the type it is asked for.
		/// </summary>
		public UIButton (UIButtonType type) { }

		public static UIButton FromType (UIButtonType type) { return new UIButton (type); }

		public virtual UILabel TitleLabel { get; } = new UILabel ();
		public virtual UIImageView ImageView { get; } = new UIImageView ();
		public virtual UIEdgeInsets ContentEdgeInsets { get; set; }
		public virtual UIEdgeInsets TitleEdgeInsets { get; set; }
		public virtual UIEdgeInsets ImageEdgeInsets { get; set; }
		public virtual UIFont Font { get { return TitleLabel.Font; } set { TitleLabel.Font = value; } }
		public virtual UILineBreakMode LineBreakMode { get { return TitleLabel.LineBreakMode; } set { TitleLabel.LineBreakMode = value; } }

		/// <summary>The value set for <paramref name="state"/>, else the normal state's.</summary>
		static T ForState<T> (Dictionary<UIControlState, T> values, UIControlState state)
		{
			T value;
			if (values.TryGetValue (state, out value) && value != null)
				return value;
			values.TryGetValue (UIControlState.Normal, out value);
			return value;
		}

		void Update ()
		{
			TitleLabel.Text = CurrentTitle;
			TitleLabel.TextColor = ForState (titleColors, State) ?? TitleLabel.TextColor;
			ImageView.Image = CurrentImage;
		}

		public override bool Enabled { get { return base.Enabled; } set { base.Enabled = value; Update (); } }
		public override bool Selected { get { return base.Selected; } set { base.Selected = value; Update (); } }
		public override bool Highlighted { get { return base.Highlighted; } set { base.Highlighted = value; Update (); } }

		public virtual void SetTitle (string title, UIControlState forState) { titles[forState] = title; Update (); }
		public virtual string Title (UIControlState state) { return ForState (titles, state); }
		/// <summary>
		/// UIKit keeps attributed titles apart from plain ones and prefers them. This stub drops
		/// the attributes and stores the plain string in the same table SetTitle uses, so whichever
		/// of the two calls comes last wins for that state.
		/// </summary>
		public virtual void SetAttributedTitle (NSAttributedString title, UIControlState state) { titles[state] = title?.Value; Update (); }
		public virtual void SetTitleColor (UIColor color, UIControlState forState) { titleColors[forState] = color; Update (); }
		public virtual void SetImage (UIImage image, UIControlState forState) { images[forState] = image; Update (); }
		public virtual void SetBackgroundImage (UIImage image, UIControlState forState) { backgroundImages[forState] = image; }
		public virtual UIImage CurrentBackgroundImage { get { return ForState (backgroundImages, State); } }

		public virtual string CurrentTitle { get { return Title (State); } }
		public virtual UIImage CurrentImage { get { return ForState (images, State); } }

		public override string ToString () { return "UIButton " + CurrentTitle; }
	}

	public class UIImageView : UIView
	{
		public UIImageView () { }
		public UIImageView (IntPtr handle) : base (handle) { }
		public UIImageView (RectangleF frame) : base (frame) { }

		public UIImageView (UIImage image) : base (new RectangleF (PointF.Empty, image == null ? SizeF.Empty : image.Size))
		{
			Image = image;
		}

		public virtual UIImage Image { get; set; }
		public virtual bool Highlighted { get; set; }
		public virtual UIImage[] AnimationImages { get; set; }
		public virtual double AnimationDuration { get; set; }
		public virtual int AnimationRepeatCount { get; set; }
		public virtual bool IsAnimating { get; private set; }
		public virtual void StartAnimating () { IsAnimating = true; }
		public virtual void StopAnimating () { IsAnimating = false; }

		public override SizeF SizeThatFits (SizeF size) { return Image == null ? SizeF.Empty : Image.Size; }
	}

	public delegate bool UITextFieldCondition (UITextField textField);
	public delegate bool UITextFieldChange (UITextField textField, NSRange range, string replacementString);

	public class UITextField : UIControl
	{
		string text;

		public UITextField () { }
		public UITextField (IntPtr handle) : base (handle) { }
		public UITextField (RectangleF frame) : base (frame) { }

		public virtual string Text { get { return text ?? ""; } set { text = value; } }
		public virtual NSAttributedString AttributedText { get; set; }
		public virtual string Placeholder { get; set; }
		public virtual UIFont Font { get; set; } = UIFont.SystemFontOfSize (17);
		public virtual UIColor TextColor { get; set; } = UIColor.Black;
		public virtual UITextAlignment TextAlignment { get; set; }
		public virtual UITextBorderStyle BorderStyle { get; set; }
		public virtual UIImage Background { get; set; }
		public virtual UIKeyboardType KeyboardType { get; set; }
		public virtual UIReturnKeyType ReturnKeyType { get; set; }
		public virtual UITextAutocorrectionType AutocorrectionType { get; set; }
		public virtual UITextAutocapitalizationType AutocapitalizationType { get; set; }
		public virtual bool SecureTextEntry { get; set; }
		public virtual UITextFieldViewMode ClearButtonMode { get; set; }
		public virtual UIView RightView { get; set; }
		/// <summary>The bar shown above the keyboard while the field is edited.</summary>
		public virtual UIView InputAccessoryView { get; set; }
		public virtual UITextFieldViewMode RightViewMode { get; set; }
		public virtual bool AdjustsFontSizeToFitWidth { get; set; }
		public virtual bool Editing { get { return IsFirstResponder; } }

		/// <summary>Where the right view goes inside <paramref name="forBounds"/>: at its right edge, vertically centred.</summary>
		public virtual RectangleF RightViewRect (RectangleF forBounds)
		{
			SizeF size = RightView == null ? SizeF.Empty : RightView.Frame.Size;
			return new RectangleF (forBounds.Right - size.Width, forBounds.Y + (forBounds.Height - size.Height) / 2, size.Width, size.Height);
		}

		public UITextFieldCondition ShouldReturn { get; set; }
		public UITextFieldChange ShouldChangeCharacters { get; set; }

		public event EventHandler Started { add { EditingDidBegin += value; } remove { EditingDidBegin -= value; } }
		public event EventHandler Ended { add { EditingDidEnd += value; } remove { EditingDidEnd -= value; } }

		public override bool BecomeFirstResponder ()
		{
			if (IsFirstResponder)
				return true;
			// This returns true and raises EditingDidBegin whatever the base call did. UIKit
			// returns false and begins no editing for a field that is not in a window.
			base.BecomeFirstResponder ();
			SendActionForControlEvents (UIControlEvent.EditingDidBegin);
			return true;
		}

		public override bool ResignFirstResponder ()
		{
			if (!IsFirstResponder)
				return true;
			base.ResignFirstResponder ();
			SendActionForControlEvents (UIControlEvent.EditingDidEnd);
			return true;
		}

		/// <summary>The user types <paramref name="typed"/> at the end of the field: asks ShouldChangeCharacters, then changes the text and raises EditingChanged.</summary>
		public virtual void Type (string typed)
		{
			// UIKit has no such method. Here the proposed range is always an insertion at the end,
			// (Text.Length, 0), so a ShouldChangeCharacters handler never sees an edit in the
			// middle or a deletion.
			BecomeFirstResponder ();
			NSRange range = new NSRange (Text.Length, 0);
			if (!(ShouldChangeCharacters?.Invoke (this, range, typed) ?? true))
				return;
			Text += typed;
			SendActionForControlEvents (UIControlEvent.EditingChanged);
		}

		/// <summary>The user touches the keyboard's return key: asks ShouldReturn.</summary>
		public virtual bool PressReturn ()
		{
			return ShouldReturn?.Invoke (this) ?? true;
		}

		public override string ToString () { return "UITextField " + Text; }
	}

	public delegate bool UITextViewChange (UITextView textView, NSRange range, string text);

	public class UITextView : UIScrollView
	{
		public UITextView () { }
		public UITextView (IntPtr handle) : base (handle) { }
		public UITextView (RectangleF frame) : base (frame) { }

		public virtual string Text { get; set; } = "";
		public virtual NSAttributedString AttributedText { get; set; }
		public virtual UIFont Font { get; set; } = UIFont.SystemFontOfSize (12);
		public virtual UIColor TextColor { get; set; } = UIColor.Black;
		public virtual UITextAlignment TextAlignment { get; set; }
		public virtual bool Selectable { get; set; } = true;
		public virtual UIKeyboardType KeyboardType { get; set; }
		public virtual UIReturnKeyType ReturnKeyType { get; set; }
		public virtual UITextAutocorrectionType AutocorrectionType { get; set; }
		public virtual UITextAutocapitalizationType AutocapitalizationType { get; set; }
		public UITextViewChange ShouldChangeText { get; set; }

		public event EventHandler Changed;
		public event EventHandler Started;
		public event EventHandler Ended;

		public override bool BecomeFirstResponder ()
		{
			bool was = IsFirstResponder;
			base.BecomeFirstResponder ();
			if (!was)
				Started?.Invoke (this, EventArgs.Empty);
			return true;
		}

		public override bool ResignFirstResponder ()
		{
			bool was = IsFirstResponder;
			base.ResignFirstResponder ();
			if (was)
				Ended?.Invoke (this, EventArgs.Empty);
			return true;
		}

		/// <summary>The user types <paramref name="typed"/> at the end of the text: raises Changed.</summary>
		public virtual void Type (string typed)
		{
			BecomeFirstResponder ();
			if (ShouldChangeText != null && !ShouldChangeText (this, new NSRange (Text.Length, 0), typed))
				return;
			Text += typed;
			Changed?.Invoke (this, EventArgs.Empty);
		}
	}

	public class UISegmentedControl : UIControl
	{
		readonly List<string> titles = new List<string> ();
		readonly Dictionary<UIControlState, UITextAttributes> titleAttributes = new Dictionary<UIControlState, UITextAttributes> ();
		readonly Dictionary<UIControlState, UIImage> backgroundImages = new Dictionary<UIControlState, UIImage> ();
		readonly Dictionary<Tuple<UIControlState, UIControlState>, UIImage> dividerImages = new Dictionary<Tuple<UIControlState, UIControlState>, UIImage> ();
		int selected = -1;

		public UISegmentedControl () { }
		public UISegmentedControl (IntPtr handle) : base (handle) { }
		public UISegmentedControl (RectangleF frame) : base (frame) { }

		public virtual int NumberOfSegments { get { return titles.Count; } }

		public virtual int SelectedSegment {
			get { return selected; }
			set { selected = value; }
		}

		public virtual void InsertSegment (string title, int pos, bool animated) { titles.Insert (Math.Min (pos, titles.Count), title); }
		public virtual void SetTitle (string title, int segment) { titles[segment] = title; }
		public virtual string TitleAt (int segment) { return titles[segment]; }
		public virtual void SetTitleTextAttributes (UITextAttributes attributes, UIControlState state) { titleAttributes[state] = attributes; }
		public virtual void SetBackgroundImage (UIImage backgroundImage, UIControlState state, UIBarMetrics barMetrics) { backgroundImages[state] = backgroundImage; }

		public virtual void SetDividerImage (UIImage dividerImage, UIControlState leftSegmentState, UIControlState rightSegmentState, UIBarMetrics barMetrics)
		{
			dividerImages[Tuple.Create (leftSegmentState, rightSegmentState)] = dividerImage;
		}

		/// <summary>The user touches segment <paramref name="segment"/>: it becomes the selected one and ValueChanged is raised.</summary>
		public virtual void TouchSegment (int segment)
		{
			SelectedSegment = segment;
			SendActionForControlEvents (UIControlEvent.ValueChanged);
		}
	}

	public class UIActivityIndicatorView : UIView
	{
		public UIActivityIndicatorView () { }
		public UIActivityIndicatorView (IntPtr handle) : base (handle) { }
		public UIActivityIndicatorView (RectangleF frame) : base (frame) { }
		public virtual UIColor Color { get; set; }
		public virtual bool IsAnimating { get; private set; }

		public virtual void StartAnimating ()
		{
			IsAnimating = true;
			Hidden = false;
		}

		public virtual void StopAnimating ()
		{
			IsAnimating = false;
			// Stopping always hides the indicator and starting shows it. UIKit does this only
			// while HidesWhenStopped is true, its default, and this stub has no such property.
			Hidden = true;
		}
	}

	public class UIPageControl : UIControl
	{
		public UIPageControl () { }
		public UIPageControl (IntPtr handle) : base (handle) { }
		public UIPageControl (RectangleF frame) : base (frame) { }

		public virtual int Pages { get; set; }
		/// <summary>
		/// The value is not pinned here. UIKit keeps CurrentPage between 0 and Pages − 1, so
		/// setting 7 with 3 pages reads back 2 there but 7 in this stub.
		/// </summary>
		public virtual int CurrentPage { get; set; }
		public virtual UIColor PageIndicatorTintColor { get; set; }
		public virtual UIColor CurrentPageIndicatorTintColor { get; set; }
	}
}
