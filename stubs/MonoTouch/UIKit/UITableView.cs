// Stand-in for Xamarin.iOS (MonoTouch.UIKit): UIScrollView, UITableView, UITableViewCell, UITableViewSource - tables ask their source for rows and cells when asked.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using MonoTouch.Foundation;

namespace MonoTouch.UIKit
{
	public class UIScrollView : UIView
	{
		PointF contentOffset;

		public UIScrollView () { }
		public UIScrollView (IntPtr handle) : base (handle) { }
		public UIScrollView (RectangleF frame) : base (frame) { }

		public virtual SizeF ContentSize { get; set; }
		public virtual UIEdgeInsets ContentInset { get; set; }
		public virtual bool ScrollEnabled { get; set; } = true;
		public virtual bool PagingEnabled { get; set; }
		public virtual bool Bounces { get; set; } = true;
		public virtual bool AlwaysBounceVertical { get; set; }
		public virtual bool ShowsHorizontalScrollIndicator { get; set; } = true;
		public virtual float DecelerationRate { get; set; }
		public virtual float ZoomScale { get; private set; } = 1;
		public virtual UIScrollViewDelegate Delegate { get; set; }

		public event EventHandler Scrolled;
		public event EventHandler DraggingStarted;

		/// <summary>Setting it scrolls: Scrolled is raised (and the delegate's Scrolled).</summary>
		public virtual PointF ContentOffset {
			get { return contentOffset; }
			set {
				contentOffset = value;
				Bounds = new RectangleF (value, Frame.Size);
				Delegate?.Scrolled (this);
				Scrolled?.Invoke (this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// The scale is stored as given, unlike UIKit, which keeps the zoom scale between the
		/// minimum and maximum scales (both 1 unless set).
		/// </summary>
		public virtual void SetZoomScale (float scale, bool animated) { ZoomScale = scale; }
		public virtual void FlashScrollIndicators () { }

		public virtual void SetContentOffset (PointF contentOffset, bool animated)
		{
			ContentOffset = contentOffset;
		}

		public virtual void ScrollRectToVisible (RectangleF rect, bool animated)
		{
			PointF offset = ContentOffset;
			SizeF size = Frame.Size;
			if (rect.Bottom > offset.Y + size.Height)
				offset.Y = rect.Bottom - size.Height;
			if (rect.Top < offset.Y)
				offset.Y = rect.Top;
			if (rect.Right > offset.X + size.Width)
				offset.X = rect.Right - size.Width;
			if (rect.Left < offset.X)
				offset.X = rect.Left;
			SetContentOffset (offset, animated);
		}

		/// <summary>The user drags the content to <paramref name="offset"/>: DraggingStarted, then Scrolled, as a finger would.</summary>
		public virtual void Drag (PointF offset)
		{
			Delegate?.DraggingStarted (this);
			DraggingStarted?.Invoke (this, EventArgs.Empty);
			ContentOffset = offset;
		}
	}

	public class UIScrollViewDelegate : NSObject
	{
		public virtual void Scrolled (UIScrollView scrollView) { }
		public virtual void DraggingStarted (UIScrollView scrollView) { }
	}

	public class UITableView : UIScrollView
	{
		readonly Dictionary<string, Type> cellClasses = new Dictionary<string, Type> ();
		readonly List<NSIndexPath> selected = new List<NSIndexPath> ();

		public UITableView () { }
		public UITableView (IntPtr handle) : base (handle) { }
		public UITableView (RectangleF frame) : base (frame) { }

		/// <summary>The source; it is also the delegate that hears scrolling.</summary>
		public virtual UITableViewSource Source { get { return source; } set { source = value; Delegate = value; } }
		UITableViewSource source;
		public virtual float RowHeight { get; set; } = 44;
		public virtual float SectionHeaderHeight { get; set; } = 22;
		public virtual UIView TableHeaderView { get; set; }
		public virtual UIView TableFooterView { get; set; }
		public virtual UIView BackgroundView { get; set; }
		public virtual UITableViewCellSeparatorStyle SeparatorStyle { get; set; } = UITableViewCellSeparatorStyle.SingleLine;
		public virtual UIColor SeparatorColor { get; set; }
		public virtual UIEdgeInsets SeparatorInset { get; set; }
		public virtual bool AllowsSelection { get; set; } = true;
		public virtual bool AllowsSelectionDuringEditing { get; set; }
		public virtual bool AllowsMultipleSelectionDuringEditing { get; set; }
		public virtual bool Editing {
			get { return editing; }
			set {
				if (editing != value)
					selected.Clear ();
				editing = value;
			}
		}
		bool editing;

		public virtual void SetEditing (bool editing, bool animated) { Editing = editing; }

		/// <summary>How many times the content was reloaded (rows are asked from the source when needed, so that is all a reload changes).</summary>
		public int ReloadCount { get; private set; }

		public virtual void ReloadData ()
		{
			ReloadCount++;
			selected.Clear ();
		}

		public virtual void ReloadRows (NSIndexPath[] atIndexPaths, UITableViewRowAnimation withRowAnimation) { ReloadCount++; }
		public virtual void ReloadSections (NSIndexSet sections, UITableViewRowAnimation withRowAnimation) { ReloadCount++; }
		/// <summary>
		/// Only the counter and the selection change, and there is no check on the source's new row
		/// count, unlike UIKit, which throws when the counts do not agree after a deletion.
		/// </summary>
		public virtual void DeleteRows (NSIndexPath[] atIndexPaths, UITableViewRowAnimation withRowAnimation) { ReloadCount++; selected.Clear (); }

		#region Rows from the source
		public virtual int NumberOfSections () { return Source == null ? 0 : Source.NumberOfSections (this); }
		public virtual int NumberOfRowsInSection (int section) { return Source == null ? 0 : Source.RowsInSection (this, section); }

		/// <summary>Every row's index path, section by section, as the source gives them.</summary>
		public IEnumerable<NSIndexPath> IndexPaths {
			get {
				int sections = NumberOfSections ();
				for (int s = 0; s < sections; s++) {
					int rows = NumberOfRowsInSection (s);
					for (int r = 0; r < rows; r++)
						yield return NSIndexPath.FromRowSection (r, s);
				}
			}
		}

		/// <summary>The cell the source gives for every row (what the screen would show when scrolled through).</summary>
		public virtual UITableViewCell[] VisibleCells { get { return IndexPaths.Select (CellAt).Where (c => c != null).ToArray (); } }
		/// <summary>
		/// Every row is listed as visible whatever the offset and frame, unlike UIKit, which lists
		/// only the rows on screen.
		/// </summary>
		public virtual NSIndexPath[] IndexPathsForVisibleRows { get { return IndexPaths.ToArray (); } }

		/// <summary>Asks the source for the cell of <paramref name="indexPath"/> (null when out of range), and tells it the cell will be displayed.</summary>
		public virtual UITableViewCell CellAt (NSIndexPath indexPath)
		{
			if (Source == null || indexPath == null || indexPath.Section >= NumberOfSections () || indexPath.Row >= NumberOfRowsInSection (indexPath.Section))
				return null;
			UITableViewCell cell = Source.GetCell (this, indexPath);
			if (cell == null)
				return null;
			cell.Frame = new RectangleF (0, 0, Frame.Width, Source.GetHeightForRow (this, indexPath));
			cell.Selected = selected.Any (p => Same (p, indexPath));
			Source.WillDisplay (this, cell, indexPath);
			cell.LayoutIfNeeded ();
			return cell;
		}

		/// <summary>The title of section <paramref name="section"/>'s header: the source's title, else the text of a label in its header view.</summary>
		public virtual string HeaderTitle (int section)
		{
			if (Source == null)
				return null;
			string title = Source.TitleForHeader (this, section);
			if (title != null)
				return title;
			UIView header = Source.GetViewForHeader (this, section);
			return header == null ? null : string.Join (" ", Labels (header).Where (t => !string.IsNullOrEmpty (t)));
		}

		static IEnumerable<string> Labels (UIView view)
		{
			if (view.Hidden)
				yield break;
			if (view is UILabel)
				yield return ((UILabel) view).Text;
			foreach (UIView v in view.Subviews)
				foreach (string t in Labels (v))
					yield return t;
		}

		RectangleF RectForRowAtIndexPath (NSIndexPath indexPath)
		{
			float y = TableHeaderView == null ? 0 : TableHeaderView.Frame.Height;
			foreach (NSIndexPath p in IndexPaths) {
				float h = Source.GetHeightForRow (this, p);
				if (Same (p, indexPath))
					return new RectangleF (0, y, Frame.Width, h);
				y += h;
			}
			return RectangleF.Empty;
		}

		/// <summary>The rectangle of section <paramref name="section"/>: its header and rows.</summary>
		public virtual RectangleF RectForSection (int section)
		{
			float y = TableHeaderView == null ? 0 : TableHeaderView.Frame.Height, height = 0;
			for (int s = 0; s <= section && s < NumberOfSections (); s++) {
				y += height;
				height = Source.GetHeightForHeader (this, s) + Source.GetHeightForFooter (this, s);
				for (int r = 0; r < NumberOfRowsInSection (s); r++)
					height += Source.GetHeightForRow (this, NSIndexPath.FromRowSection (r, s));
			}
			return new RectangleF (0, y, Frame.Width, height);
		}

		static bool Same (NSIndexPath a, NSIndexPath b) { return a.Section == b.Section && a.Row == b.Row; }
		#endregion

		#region Selection
		bool Multiple { get { return Editing && AllowsMultipleSelectionDuringEditing; } }

		/// <summary>The user touches row <paramref name="indexPath"/>: the source's WillSelectRow may redirect or refuse it, then it is selected and RowSelected is called
		/// (while editing with multiple selection, touching a selected row deselects it). When the source has no RowSelected of its own, the touch goes to the first tap recognizer of the cell's views, if any.</summary>
		public virtual void TouchRow (NSIndexPath indexPath)
		{
			if (Source == null)
				return;
			// A row whose source does not select rows is touched on what it shows: the first view of its cell that recognizes taps.
			if (Source.GetType ().GetMethod ("RowSelected").DeclaringType == typeof (UITableViewSource)) {
				UIGestureRecognizer tap = TapRecognizers (CellAt (indexPath)).FirstOrDefault ();
				if (tap != null) {
					tap.Fire ();
					return;
				}
			}
			if (!AllowsSelection || (Editing && !AllowsSelectionDuringEditing && !AllowsMultipleSelectionDuringEditing))
				return;
			if (Multiple && selected.Any (p => Same (p, indexPath))) {
				DeselectRow (indexPath, false);
				Source.RowDeselected (this, indexPath);
				return;
			}
			NSIndexPath target = Source.WillSelectRow (this, indexPath);
			if (target == null)
				return;
			if (!Multiple)
				foreach (NSIndexPath p in selected.ToArray ()) {
					selected.Remove (p);
					Source.RowDeselected (this, p);
				}
			selected.Add (target);
			Source.RowSelected (this, target);
		}

		static IEnumerable<UIGestureRecognizer> TapRecognizers (UIView view)
		{
			if (view == null || view.Hidden)
				return Enumerable.Empty<UIGestureRecognizer> ();
			return view.GestureRecognizers.Where (g => g is UITapGestureRecognizer && g.Enabled).Concat (view.Subviews.SelectMany (TapRecognizers));
		}

		public virtual NSIndexPath IndexPathForSelectedRow { get { return selected.FirstOrDefault (); } }
		public virtual NSIndexPath[] IndexPathsForSelectedRows { get { return selected.Count == 0 ? null : selected.ToArray (); } }

		public virtual void SelectRow (NSIndexPath indexPath, bool animated, UITableViewScrollPosition scrollPosition)
		{
			if (!Multiple)
				selected.Clear ();
			if (indexPath != null && !selected.Any (p => Same (p, indexPath)))
				selected.Add (indexPath);
			if (indexPath != null && scrollPosition != UITableViewScrollPosition.None)
				ScrollToRow (indexPath, scrollPosition, animated);
		}

		public virtual void DeselectRow (NSIndexPath indexPath, bool animated)
		{
			if (indexPath != null)
				selected.RemoveAll (p => Same (p, indexPath));
		}

		public virtual void ScrollToRow (NSIndexPath indexPath, UITableViewScrollPosition atScrollPosition, bool animated)
		{
			// The scroll position is ignored and the row's top is always put at the top of the
			// table, unlike UIKit, which honours Top, Middle, Bottom and None.
			SetContentOffset (new PointF (0, RectForRowAtIndexPath (indexPath).Y), animated);
		}
		#endregion

		#region Cell reuse
		public virtual void RegisterClassForCellReuse (Type cellType, NSString reuseIdentifier) { cellClasses[reuseIdentifier.ToString ()] = cellType; }
		public virtual void RegisterClassForCellReuse (Type cellType, string reuseIdentifier) { cellClasses[reuseIdentifier] = cellType; }

		/// <summary>A new cell of the class registered for <paramref name="identifier"/> (made as iOS makes it, through its handle constructor), else null: no cell is ever reused here.</summary>
		public virtual UITableViewCell DequeueReusableCell (string identifier)
		{
			Type type;
			if (identifier == null || !cellClasses.TryGetValue (identifier, out type))
				return null;
			ConstructorInfo ctor = type.GetConstructor (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof (IntPtr) }, null);
			UITableViewCell cell = ctor != null ? (UITableViewCell) ctor.Invoke (new object[] { IntPtr.Zero }) : (UITableViewCell) Activator.CreateInstance (type);
			cell.ReuseIdentifier = identifier;
			return cell;
		}

		public virtual UITableViewCell DequeueReusableCell (NSString identifier) { return DequeueReusableCell (identifier?.ToString ()); }
		/// <summary>
		/// The index path is ignored, and an unregistered identifier gives null, unlike UIKit,
		/// whose dequeue with an index path throws when no class or nib is registered.
		/// </summary>
		public virtual UITableViewCell DequeueReusableCell (string identifier, NSIndexPath indexPath) { return DequeueReusableCell (identifier); }
		public virtual UITableViewCell DequeueReusableCell (NSString identifier, NSIndexPath indexPath) { return DequeueReusableCell (identifier?.ToString ()); }
		#endregion
	}

	public class UITableViewSource : UIScrollViewDelegate
	{
		public UITableViewSource () { }

		public virtual int NumberOfSections (UITableView tableView) { return 1; }
		public virtual int RowsInSection (UITableView tableview, int section) { return 0; }
		public virtual UITableViewCell GetCell (UITableView tableView, NSIndexPath indexPath) { return null; }
		public virtual float GetHeightForRow (UITableView tableView, NSIndexPath indexPath) { return tableView.RowHeight; }
		public virtual float GetHeightForHeader (UITableView tableView, int section) { return tableView.SectionHeaderHeight; }
		public virtual float GetHeightForFooter (UITableView tableView, int section) { return 0; }
		public virtual string TitleForHeader (UITableView tableView, int section) { return null; }
		public virtual UIView GetViewForHeader (UITableView tableView, int section) { return null; }
		public virtual UIView GetViewForFooter (UITableView tableView, int section) { return null; }
		public virtual NSIndexPath WillSelectRow (UITableView tableView, NSIndexPath indexPath) { return indexPath; }
		public virtual void RowSelected (UITableView tableView, NSIndexPath indexPath) { }
		public virtual void RowDeselected (UITableView tableView, NSIndexPath indexPath) { }
		public virtual void WillDisplay (UITableView tableView, UITableViewCell cell, NSIndexPath indexPath) { }
		public virtual UITableViewCellEditingStyle EditingStyleForRow (UITableView tableView, NSIndexPath indexPath) { return UITableViewCellEditingStyle.Delete; }
	}

	public class UITableViewCell : UIView
	{
		public UITableViewCell () : this (UITableViewCellStyle.Default, (string) null) { }
		public UITableViewCell (IntPtr handle) : base (handle) { Init (UITableViewCellStyle.Default, null); }
		public UITableViewCell (RectangleF frame) : base (frame) { Init (UITableViewCellStyle.Default, null); }
		public UITableViewCell (UITableViewCellStyle style, string reuseIdentifier) : base (new RectangleF (0, 0, 320, 44)) { Init (style, reuseIdentifier); }
		public UITableViewCell (UITableViewCellStyle style, NSString reuseIdentifier) : this (style, reuseIdentifier?.ToString ()) { }

		void Init (UITableViewCellStyle style, string reuseIdentifier)
		{
			ReuseIdentifier = reuseIdentifier;
			ContentView = new UIView (Bounds);
			AddSubview (ContentView);
			TextLabel = new UILabel ();
			ContentView.AddSubview (TextLabel);
			if (style != UITableViewCellStyle.Default) {
				DetailTextLabel = new UILabel ();
				ContentView.AddSubview (DetailTextLabel);
			}
			ImageView = new UIImageView ();
			ContentView.AddSubview (ImageView);
		}

		public virtual string ReuseIdentifier { get; internal set; }
		public virtual UIView ContentView { get; private set; }
		public virtual UILabel TextLabel { get; private set; }
		public virtual UILabel DetailTextLabel { get; private set; }
		public virtual UIImageView ImageView { get; private set; }
		public virtual UIView AccessoryView { get; set; }
		public virtual UITableViewCellAccessory Accessory { get; set; }
		public virtual UITableViewCellSelectionStyle SelectionStyle { get; set; } = UITableViewCellSelectionStyle.Blue;
		public virtual UIView BackgroundView { get; set; }
		public virtual UIView SelectedBackgroundView { get; set; }
		public virtual UIEdgeInsets SeparatorInset { get; set; }
		public virtual bool Selected { get; set; }
		public virtual bool Highlighted { get; set; }
		public virtual bool Editing { get; set; }

		public virtual void SetSelected (bool selected, bool animated) { Selected = selected; }
		public virtual void SetEditing (bool editing, bool animated) { Editing = editing; }

		public override string ToString () { return "UITableViewCell " + TextLabel?.Text; }
	}
}
