// Stand-in for MonoTouch.Dialog's image loader (MonoTouch.Dialog.Utilities): there is no image server and nothing is cached, so no image is ever at hand.
using System;
using MonoTouch.UIKit;

namespace MonoTouch.Dialog.Utilities
{
	/// <summary>Told when an image requested from the loader has arrived.</summary>
	public interface IImageUpdated
	{
		void UpdatedImage (Uri uri);
	}

	public static class ImageLoader
	{
		/// <summary>
		/// The image at <paramref name="uri"/> when it is in the cache, else null (and <paramref name="notify"/> would be told when it arrives).
		/// Nothing is cached and nothing can be downloaded here, so this is always null and <paramref name="notify"/> is never called.
		/// </summary>
		public static UIImage DefaultRequestImage (Uri uri, IImageUpdated notify)
		{
			return null;
		}
	}
}
