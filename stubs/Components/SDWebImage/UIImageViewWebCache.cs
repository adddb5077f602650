// Stand-in for the SDWebImage component (web images for UIImageView): there is no image server, so SetImage shows the placeholder and completes with it.
using MonoTouch.Foundation;
using MonoTouch.UIKit;

namespace SDWebImage
{
	public enum SDWebImageOptions
	{
		ProgressiveDownload
	}

	public enum SDImageCacheType
	{
		/// <summary>The image was not taken from a cache.</summary>
		None
	}

	public delegate void SDWebImageCompletionHandler (UIImage image, NSError error, SDImageCacheType cacheType, NSUrl imageUrl);

	public delegate void SDWebImageDownloaderProgressHandler (int receivedSize, int expectedSize);

	public static class UIImageViewWebCache
	{
		public static void SetImage (this UIImageView imageView, NSUrl url)
		{
			SetImage (imageView, url, null, SDWebImageOptions.ProgressiveDownload, null, null);
		}

		public static void SetImage (this UIImageView imageView, NSUrl url, SDWebImageCompletionHandler completedBlock)
		{
			SetImage (imageView, url, null, SDWebImageOptions.ProgressiveDownload, null, completedBlock);
		}

		/// <summary>
		/// Shows <paramref name="placeholder"/> while the image at <paramref name="url"/> would load. Nothing can be downloaded here,
		/// so the placeholder stays, no progress is reported and <paramref name="completedBlock"/> is called with it at once.
		/// </summary>
		public static void SetImage (this UIImageView imageView, NSUrl url, UIImage placeholder, SDWebImageOptions options,
			SDWebImageDownloaderProgressHandler progressBlock, SDWebImageCompletionHandler completedBlock)
		{
			imageView.Image = placeholder;
			if (completedBlock != null)
				completedBlock (placeholder, null, SDImageCacheType.None, url);
		}
	}
}
