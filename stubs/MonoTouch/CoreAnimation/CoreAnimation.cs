// Stand-in for Xamarin.iOS (MonoTouch.CoreAnimation): layers that keep their geometry, looks and sublayers; transactions. Nothing animates here.
using System;
using System.Collections.Generic;
using System.Drawing;
using MonoTouch.CoreGraphics;
using MonoTouch.Foundation;
using MonoTouch.UIKit;

namespace MonoTouch.CoreAnimation
{
	public class CALayer : NSObject
	{
		readonly List<CALayer> sublayers = new List<CALayer> ();

		public virtual RectangleF Frame { get; set; }
		public virtual RectangleF Bounds
		{
			get { return new RectangleF (PointF.Empty, Frame.Size); }
			set { Frame = new RectangleF (Frame.Location, value.Size); }
		}

		public CGColor BackgroundColor { get; set; }
		public float CornerRadius { get; set; }
		public bool MasksToBounds { get; set; }
		public CGColor ShadowColor { get; set; }
		public SizeF ShadowOffset { get; set; }
		public float ShadowOpacity { get; set; }
		public float ShadowRadius { get; set; }
		public float ZPosition { get; set; }
		public float ContentsScale { get; set; } = 1;
		public CALayer Mask { get; set; }

		public CALayer SuperLayer { get; private set; }
		public CALayer[] Sublayers { get { return sublayers.ToArray (); } }

		public void AddSublayer (CALayer layer)
		{
			layer.RemoveFromSuperLayer ();
			sublayers.Add (layer);
			layer.SuperLayer = this;
		}

		public void RemoveFromSuperLayer ()
		{
			if (SuperLayer == null)
				return;
			SuperLayer.sublayers.Remove (this);
			SuperLayer = null;
		}

		/// <summary>Layers here are never animated, so there is nothing to stop.</summary>
		public void RemoveAllAnimations () { }

		/// <summary>Fills the layer's background colour over its bounds, then renders the sublayers at their frames.</summary>
		public void RenderInContext (CGContext ctx)
		{
			if (ctx == null)
				return;
			if (BackgroundColor != null) {
				ctx.SetFillColor (BackgroundColor);
				ctx.FillRect (Bounds);
			}
			foreach (CALayer layer in Sublayers) {
				ctx.TranslateCTM (layer.Frame.X, layer.Frame.Y);
				layer.RenderInContext (ctx);
				ctx.TranslateCTM (-layer.Frame.X, -layer.Frame.Y);
			}
		}
	}

	public class CAShapeLayer : CALayer
	{
		public CGPath Path { get; set; }
	}

	public class CATextLayer : CALayer
	{
		public NSAttributedString AttributedString { get; set; }
		public bool Wrapped { get; set; }
	}

	/// <summary>Groups layer changes; as nothing animates, a committed transaction's completion runs on the main loop straight away.</summary>
	public static class CATransaction
	{
		[ThreadStatic] static Stack<NSAction> open;

		static Stack<NSAction> Open { get { return open ?? (open = new Stack<NSAction> ()); } }

		public static void Begin () { Open.Push (null); }

		public static NSAction CompletionBlock
		{
			get { return Open.Count > 0 ? Open.Peek () : null; }
			set
			{
				if (Open.Count > 0)
					Open.Pop ();
				Open.Push (value);
			}
		}

		public static void Commit ()
		{
			NSAction completion = Open.Count > 0 ? Open.Pop () : null;
			if (completion != null)
				UIApplication.BeginInvokeOnMain (() => completion ());
		}
	}
}
