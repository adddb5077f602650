/*
 * Decides whether a link should be opened outside the app, by matching it against a list of URLs
 * read from an XML file. The list is loaded lazily on the first ShouldShowUrlExternally call and
 * is then held in a static field for all later calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CCube.Core.Common.CoreContext;
using System.Xml.Linq;

namespace Grocery.Common
{
	public class ExternalUrlManager
	{
        const string ExternalUrlFile = "ExternalUrls.xml";
        const string HttpConstant = "http://";
        const string HttpsConstant = "https://";
        const string MailToConstant = "mailto:";

        static List<string> externalUrlList = null;

		private ExternalUrlManager ()
		{
		}

        /// <summary>
        /// Replaces the list with every "url" attribute of any element named ExternalUrl, at any
        /// depth. If the document fails to load, the list stays empty but non-null, so it is not
        /// reloaded.
        /// </summary>
        public static void LoadExternalUrlList(string urlFileName)
        {
            externalUrlList = new List<string>();

            XDocument doc = CoreContextManager.FileManager.LoadXmlDocument(urlFileName);

            if(doc != null)
            {
                IEnumerable<XElement> urlList = from el in doc.Descendants ()
                                                 where el.Name.LocalName == "ExternalUrl"
                                                 select el;
                foreach(XElement element in urlList)
                {
                    externalUrlList.Add((string) element.Attribute("url"));

                }
            }
        }

        public static bool IsMailToLink(string url)
        {
            if(!string.IsNullOrEmpty(url))
            {
                // The prefix check is case-sensitive, so a link starting with "MAILTO:" returns
                // false.
                return url.StartsWith(MailToConstant);
            }
            return false;
        }
        public static bool ShouldShowUrlExternally(string url)
        {
            string testUrl = url;
            if(externalUrlList == null)
            {
                LoadExternalUrlList(ExternalUrlFile);
            }

            // Strips one http or https prefix and any trailing slashes before comparing.
            if(testUrl.StartsWith(HttpConstant))
            {
                testUrl = testUrl.Substring(HttpConstant.Length);
            }

            if(testUrl.StartsWith(HttpsConstant))
            {
                testUrl = testUrl.Substring(HttpsConstant.Length);
            }
            testUrl = testUrl.TrimEnd(new char[]{'/'});

            // Any listed entry that contains the stripped text as a substring counts as a match,
            // so a shorter stripped path can match a longer listed URL.
            string elementValue = externalUrlList.Find(i => i.Contains(testUrl));
            if(!string.IsNullOrEmpty(elementValue))
            {
                return true;
            }
            return false;
        }
	}
}
