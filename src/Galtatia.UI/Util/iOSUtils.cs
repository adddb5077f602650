/*
 * Helpers for UIKit code that read the device idiom and main screen, turn NSData and NSDictionary
 * values into strings, and start a phone call. The call path is CanCall, then a confirmation
 * alert, then opening a tel: URL. All members are static, so the class needs no instance or shared
 * state.
 */
using System;

using MonoTouch.UIKit;
using MonoTouch.Foundation;

using Galtatia.Common.Resources;

namespace Galtatia.iOS.Utils
{
    public class iOSUtils
    {
        public iOSUtils()
        {
        }
        
        public static bool UserInterfaceIsPhone
        {
            get { return UIDevice.CurrentDevice.UserInterfaceIdiom == UIUserInterfaceIdiom.Phone; }
        }

        public static bool IsiPad
        {
            get { return UIDevice.CurrentDevice.UserInterfaceIdiom == UIUserInterfaceIdiom.Pad; }
        }

        /// <summary>
        /// True only on a phone whose main screen bounds are exactly 568 points tall. Any other
        /// height returns false.
        /// </summary>
        public static bool UserInterfaceIsPhone5 { 
            get { return UserInterfaceIsPhone && UIScreen.MainScreen.Bounds.Size.Height == 568.0f ; }
        }

        public static bool IsRetina {
            get { return UIScreen.MainScreen.Scale > 1; }
        }

        /// <summary>
        /// Writes each byte as two lowercase hex digits, so the bytes 0x0A and 0xFF give "0aff".
        /// Empty data gives an empty string.
        /// </summary>
        public static string NSDataToString(NSData inData) {
            byte[] myByteArray = inData.ToArray();
            string outString = "";
            for (int i = 0; i < (int)inData.Length; i++)
                outString += myByteArray[i].ToString("X2").ToLower();
            return (outString);
        }

        /// <summary>
        /// Serializes to pretty-printed JSON. If the serializer throws, the message is written to
        /// the console and an empty string is returned.
        /// </summary>
        public static string NSDictionaryToString(NSDictionary dictionary)
        {
            string returnValue = "";
            NSError err=null;
            try
            {
                NSData data = NSJsonSerialization.Serialize(dictionary , NSJsonWritingOptions.PrettyPrinted ,out err);
                returnValue = data.ToString();
            }
            catch (Exception e)
            {
                Console.WriteLine("Error parsing in  " + "NSDictionaryToString" + e.Message);
            }
            return returnValue;
        }

        /// <summary>
        /// Asks the application whether it can open a bare "tel:" URL.
        /// </summary>
        public static bool CanCall()
        {
            return UIApplication.SharedApplication.CanOpenUrl(new NSUrl("tel:"));
        }

        /// <summary>
        /// Returns without showing anything when CanCall is false.
        /// </summary>
        public static void MakeCallToNumber(string number)
        {
            if(!CanCall())
                return;

            var callAlert = new UIAlertView(string.Empty, string.Format (CommonResources.CustomerServices_CallMessageFormat, number), null, CommonResources.Cancel, new String[] { CommonResources.CallText });

            callAlert.Clicked += (sender, e) =>
            {
                // The cancel button takes index 0, so index 1 is the single call button. Spaces
                // are stripped from the number before it is put into the tel: URL.
                if (e.ButtonIndex == 1)
                {
                    string formattedNumber = number.Replace(" ", string.Empty);
                    NSUrl url = new NSUrl("tel:" + formattedNumber);
                    UIApplication.SharedApplication.OpenUrl(url);
                }
            };
            callAlert.Show();              
        }
    }
}
