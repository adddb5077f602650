using System;
using System.IO;
using System.Xml.Linq;

using MonoTouch.Foundation;

using CCube.Core.Logger;

namespace CCube.Core.Common.CoreContext
{
	/// <summary>
	/// Reads the files shipped in the app bundle (the app's output folder).
	/// </summary>
	public class FileManager
	{
		/// <summary>
		/// The full path of a bundle file.
		/// </summary>
		public string BundlePath(string fileName)
		{
			return Path.Combine(NSBundle.MainBundle.BundlePath, fileName);
		}

		/// <summary>
		/// Opens a bundle file for reading; throws FileNotFoundException when it is missing.
		/// </summary>
		public TextReader GetPropertiesFileStream(string fileName)
		{
			return new StreamReader(BundlePath(fileName));
		}

		/// <summary>
		/// Loads a bundle XML file; null when it is missing or not XML.
		/// </summary>
		public XDocument LoadXmlDocument(string fileName)
		{
			try
			{
				return XDocument.Load(BundlePath(fileName));
			}
			catch (Exception exception)
			{
				CoreContextManager.Logger.LogMessage(LogTypes.Error, LogLevels.Error,
					string.Format("FileManager::LoadXmlDocument {0}: {1}", fileName, exception.Message));
				return null;
			}
		}
	}
}
