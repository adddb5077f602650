// Stand-in for Xamarin.iOS (MonoTouch.UIKit): the enumerations (only the values the code names).
using System;

namespace MonoTouch.UIKit
{
	[Flags]
	public enum UIControlState { Normal = 0, Highlighted = 1, Disabled = 2, Selected = 4 }

	[Flags]
	public enum UIControlEvent { TouchDown = 1, TouchUpInside = 1 << 6, TouchUpOutside = 1 << 7, ValueChanged = 1 << 12, EditingDidBegin = 1 << 16, EditingChanged = 1 << 17, EditingDidEnd = 1 << 18, EditingDidEndOnExit = 1 << 19 }

	public enum UIControlContentHorizontalAlignment { Center, Left, Right, Fill }
	public enum UIButtonType { Custom, RoundedRect }
	public enum UIBarMetrics { Default }
	public enum UIBarButtonSystemItem { FixedSpace = 6 }
	public enum UIBarButtonItemStyle { Bordered = 1, Done }
	public enum UITextAlignment { Left, Center, Right }
	public enum UILineBreakMode { WordWrap, CharacterWrap, Clip, HeadTruncation, TailTruncation, MiddleTruncation }
	public enum UITextAutocorrectionType { Default, No, Yes }
	public enum UITextAutocapitalizationType { None, Words, Sentences, AllCharacters }
	public enum UITextBorderStyle { None, Line, Bezel, RoundedRect }
	public enum UITextFieldViewMode { Never, WhileEditing, UnlessEditing, Always }
	public enum UIKeyboardType { Default, NumberPad = 4 }
	public enum UIReturnKeyType { Default, Search = 6, Done = 9 }

	public enum UITableViewCellStyle { Default, Value1, Value2, Subtitle }
	public enum UITableViewCellAccessory { None, DisclosureIndicator, DetailDisclosureButton, Checkmark }
	public enum UITableViewCellSelectionStyle { None, Blue, Gray }
	public enum UITableViewCellSeparatorStyle { None, SingleLine }
	public enum UITableViewCellEditingStyle { None, Delete, Insert }
	public enum UITableViewRowAnimation { Fade, Right, Left, Top, Bottom, None, Middle, Automatic = 100 }
	public enum UITableViewScrollPosition { None, Top, Middle, Bottom }

	[Flags]
	public enum UIViewAnimationOptions
	{
		CurveEaseInOut = 0, CurveEaseIn = 1 << 16, CurveLinear = 3 << 16,
		TransitionNone = 0, TransitionFlipFromBottom = 7 << 20
	}

	[Flags]
	public enum UIViewAutoresizing
	{
		None = 0, FlexibleLeftMargin = 1, FlexibleWidth = 2, FlexibleRightMargin = 4, FlexibleTopMargin = 8, FlexibleHeight = 16, FlexibleBottomMargin = 32,
		FlexibleMargins = FlexibleLeftMargin | FlexibleRightMargin | FlexibleTopMargin | FlexibleBottomMargin
	}

	[Flags]
	public enum UIRectEdge { None = 0, Top = 1, Left = 2, Bottom = 4, Right = 8, All = 15 }

	public enum UIInterfaceOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeRight = 3, LandscapeLeft = 4 }

	[Flags]
	public enum UIInterfaceOrientationMask { Portrait = 2, LandscapeLeft = 16, LandscapeRight = 8, Landscape = LandscapeLeft | LandscapeRight }

	public enum UIUserInterfaceIdiom { Phone, Pad }

	public enum UIGestureRecognizerState { Possible, Began, Changed, Ended, Cancelled, Failed }

	[Flags]
	public enum UISwipeGestureRecognizerDirection { Right = 1, Left = 2, Up = 4, Down = 8 }

	[Flags]
	public enum UIPopoverArrowDirection { Up = 1, Down = 2, Left = 4, Right = 8 }

	public enum UIWebViewNavigationType { LinkClicked, FormSubmitted, BackForward, Reload, FormResubmitted, Other }
}
