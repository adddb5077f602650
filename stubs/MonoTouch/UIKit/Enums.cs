// Stand-in for Xamarin.iOS (MonoTouch.UIKit): the enumerations (only the values the code names).
using System;

namespace MonoTouch.UIKit
{
	[Flags]
	public enum UIControlState { Normal = 0, Highlighted = 1, Disabled = 2, Selected = 4 }

	[Flags]
	public enum UIControlEvent { TouchUpInside = 1 << 6, ValueChanged = 1 << 12, EditingDidBegin = 1 << 16, EditingChanged = 1 << 17, EditingDidEnd = 1 << 18 }

	/// <summary>
	/// There is no Center member: 0, the default of UIControl.HorizontalAlignment, is Center in
	/// UIKit but has no name in this stub.
	/// </summary>
	public enum UIControlContentHorizontalAlignment { Left = 1, Right }
	public enum UIButtonType { Custom }
	public enum UIBarMetrics { Default }
	public enum UIBarButtonSystemItem { FixedSpace = 6 }
	public enum UIBarButtonItemStyle { Bordered = 1, Done }
	public enum UITextAlignment { Left, Center, Right }
	public enum UILineBreakMode { WordWrap, MiddleTruncation = 5 }
	public enum UITextAutocorrectionType { No = 1 }
	public enum UITextAutocapitalizationType { None, Sentences = 2, AllCharacters }
	public enum UITextBorderStyle { None }
	public enum UITextFieldViewMode { Never, WhileEditing }
	public enum UIKeyboardType { NumberPad = 4 }
	public enum UIReturnKeyType { Search = 6, Done = 9 }

	public enum UITableViewCellStyle { Default, Value1, Subtitle = 3 }
	public enum UITableViewCellAccessory { None, Checkmark = 3 }
	public enum UITableViewCellSelectionStyle { None, Blue, Gray }
	public enum UITableViewCellSeparatorStyle { None, SingleLine }
	public enum UITableViewCellEditingStyle { Delete = 1, Insert }
	public enum UITableViewRowAnimation { Fade, None = 5, Automatic = 100 }
	public enum UITableViewScrollPosition { None, Top }

	[Flags]
	public enum UIViewAnimationOptions
	{
		CurveEaseInOut = 0, CurveEaseIn = 1 << 16, CurveLinear = 3 << 16,
		TransitionNone = 0, TransitionFlipFromBottom = 7 << 20
	}

	[Flags]
	public enum UIViewAutoresizing
	{
		FlexibleLeftMargin = 1, FlexibleWidth = 2, FlexibleRightMargin = 4, FlexibleTopMargin = 8, FlexibleHeight = 16, FlexibleBottomMargin = 32,
		FlexibleMargins = FlexibleLeftMargin | FlexibleRightMargin | FlexibleTopMargin | FlexibleBottomMargin
	}

	[Flags]
	public enum UIRectEdge { None = 0 }

	public enum UIInterfaceOrientation { Portrait = 1, LandscapeRight = 3, LandscapeLeft = 4 }

	[Flags]
	public enum UIInterfaceOrientationMask { Portrait = 2, LandscapeLeft = 16, LandscapeRight = 8, Landscape = LandscapeLeft | LandscapeRight }

	public enum UIUserInterfaceIdiom { Phone, Pad }

	public enum UIGestureRecognizerState { Possible, Began, Changed, Ended, Cancelled, Failed }

	[Flags]
	public enum UISwipeGestureRecognizerDirection { Right = 1, Left = 2 }

	[Flags]
	public enum UIPopoverArrowDirection { Up = 1, Down = 2, Left = 4, Right = 8 }

	public enum UIWebViewNavigationType { LinkClicked, Other = 5 }
}
