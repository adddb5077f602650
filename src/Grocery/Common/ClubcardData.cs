/*
 * Holds the customer's card details in memory and mirrors them to string settings through the
 * injected ISettingsService. SaveClubcardData takes fresh values, turns points and value into
 * display strings and writes each one to its key. LoadClubcardData reads them back, and
 * ClearClubcardData blanks both storage and fields. The card type is worked out from the number's
 * prefix and stored as its enum name, which loading matches back. IsClubcardDataAvailable is true
 * only while both postcode and number are non-empty.
 */
using System;
using System.Linq;
using Galtatia.Common.Resources;
using CCube.Core.Controller;
using Galtatia.Common.PlatformServices;

namespace Grocery.Common
{
    public class ClubcardData
    {
        /// <summary>
        /// UnKnown covers numbers with no recognised prefix and stored values that match no type
        /// name.
        /// </summary>
        public enum ClubCardType
        {
            Standard,
            Privileged,
            Temporary,
            UnKnown
        }

        /// <summary>
        /// kTemporaryCardPrefix starts with kTemporaryOrStandardCardPrefix, so a temporary number
        /// also matches the wider prefix; GetTypeOfClubCardFromNumber depends on that.
        /// </summary>
        static string kPrivilegedCardPrefix = "634002";
        static string kTemporaryOrStandardCardPrefix = "634004";
        static string kTemporaryCardPrefix = "63400410";
        /// <summary>
        /// These are settings keys. Renaming one means values already saved under the old key are
        /// no longer read by LoadClubcardData.
        /// </summary>
        private const string TitleKey = "selectedTitle";
        private const string FirstNameKey = "enteredFirstName";
        private const string LastNameKey = "enteredLastName";
        private const string ClubcardNumberKey = "enteredCC";
        private const string ScannedClubcardNumberKey = "scannedCC";
        private const string PostCodeKey = "postcode";
        private const string CardTypeKey = "cardType";
        private const string ClubcardPointsKey = "CCPoints";
        private const string ClubcardValueKey = "Voucher";

        /// <summary>
        /// These must equal the ClubCardType enum names, because SaveClubcardData stores
        /// clubcardType.ToString() and LoadClubcardData compares the stored text against these
        /// strings.
        /// </summary>
        private const string Standard = "Standard";
        private const string Privileged = "Privileged";
        private const string Temporary = "Temporary";

        private string title;
        private string firstName;
        private string surname;
        private string clubcardPostcode;
        private string clubcardNumber;
        private string clubcardPoints;
        private string clubcardValue;
        private ClubCardType clubcardType;
        private ISettingsService settingsService;
        /// <summary>
        /// Stays false until a save or load finds both a postcode and a number.
        /// </summary>
        private bool isDataAvailable = false;

        public ClubcardData(ISettingsService settingsService)
        {
            this.settingsService = settingsService;
        }

        public string Title
        {
            get
            {
                return this.title;
            }
        }

        public string FirstName
        {
            get
            {
                return this.firstName;
            }
        }

        public string Surname
        {
            get
            {
                return this.surname;
            }
        }

        public string ClubcardNumber
        {
            get
            {
                return this.clubcardNumber;
            }
        }

        public string ClubcardPostcode
        {
            get
            {
                return this.clubcardPostcode;
            }
        }

        public string ClubcardPoints
        {
            get
            {
                return this.clubcardPoints;
            }
        }

        public string ClubcardValue
        {
            get
            {
                return this.clubcardValue;
            }
        }

        public ClubCardType TypeOfClubCard
        {
            get
            {
                return this.clubcardType;
            }
        }

        public bool IsClubcardDataAvailable
        {
            get
            {
                return this.isDataAvailable;
            }
        }
    
        /// <summary>
        /// A non-empty customerName is stored whole in Title, and first name and surname are
        /// blanked. A null or empty name leaves all three name fields unchanged, both in memory and
        /// in settings. Points are kept as text, so 1250 becomes "1250". Value is stored already
        /// formatted by GroceryFormatter.FormatCurrency, so it is shown exactly as saved.
        /// </summary>
        public void SaveClubcardData(string postcode, string number, int points, float value , string customerName = null)
        {
            if (!string.IsNullOrEmpty(customerName))
            {
                this.title = customerName;
                this.firstName = string.Empty;
                this.surname = string.Empty;

                this.settingsService.SetStringSetting(TitleKey, this.title);
                this.settingsService.SetStringSetting(FirstNameKey, this.firstName);
                this.settingsService.SetStringSetting(LastNameKey, this.surname);
            }

            this.clubcardPostcode = postcode;
            this.clubcardNumber = number;
            this.clubcardPoints = "" + points;
            this.clubcardValue = GroceryFormatter.FormatCurrency(value);
            // The type is derived from the raw number here and persisted by name.
            this.clubcardType = GetTypeOfClubCardFromNumber(number);

            this.settingsService.SetStringSetting(PostCodeKey, this.clubcardPostcode);
            this.settingsService.SetStringSetting(ClubcardNumberKey, this.clubcardNumber);
            this.settingsService.SetStringSetting(ClubcardPointsKey, this.clubcardPoints);
            this.settingsService.SetStringSetting(ClubcardValueKey, this.clubcardValue);
            this.settingsService.SetStringSetting(CardTypeKey, this.clubcardType.ToString());

            // Everything is written either way, but an empty postcode or number still leaves the
            // data marked unavailable.
            isDataAvailable = !string.IsNullOrEmpty(this.clubcardPostcode) && !string.IsNullOrEmpty(this.clubcardNumber);
        }

        /// <summary>
        /// Rebuilds every field from settings. The four card fields are turned from null into empty
        /// strings, while the three name fields keep whatever the settings service returns.
        /// </summary>
        public void LoadClubcardData()
        {
            this.title = settingsService.GetStringSetting(TitleKey);
            this.firstName = settingsService.GetStringSetting(FirstNameKey);
            this.surname = settingsService.GetStringSetting(LastNameKey);
            this.clubcardPostcode = settingsService.GetStringSetting(PostCodeKey);
            this.clubcardNumber = settingsService.GetStringSetting(ClubcardNumberKey);
            this.clubcardPoints = settingsService.GetStringSetting(ClubcardPointsKey);
            this.clubcardValue = settingsService.GetStringSetting(ClubcardValueKey);

            // The card type comes back by exact string match. A stored "UnKnown", the empty string
            // written by ClearClubcardData, or any other text all map to UnKnown.
            string loadedCardType = settingsService.GetStringSetting(CardTypeKey);
            if (loadedCardType == ClubcardData.Standard)
            {
                this.clubcardType = ClubCardType.Standard;
            }
            else if (loadedCardType == ClubcardData.Privileged)
            {
                this.clubcardType = ClubCardType.Privileged;
            }
            else if (loadedCardType == ClubcardData.Temporary)
            {
                this.clubcardType = ClubCardType.Temporary;
            }
            else
            {
                this.clubcardType = ClubCardType.UnKnown;
            }

            if (clubcardPostcode == null)
            {
                clubcardPostcode = string.Empty;
            }

            if (clubcardNumber == null)
            {
                clubcardNumber = string.Empty;
            }

            if (clubcardPoints == null)
            {
                clubcardPoints = string.Empty;
            }

            if (clubcardValue == null)
            {
                clubcardValue = string.Empty;
            }

            // Uses the normalised values, so a missing postcode or number marks the data
            // unavailable.
            isDataAvailable = !string.IsNullOrEmpty(clubcardPostcode) && !string.IsNullOrEmpty(clubcardNumber);
        
        }

        /// <summary>
        /// Writes empty strings to every key, including the card type key. It then blanks the
        /// in-memory text fields and marks the data unavailable.
        /// </summary>
        public void ClearClubcardData()
        {
            this.settingsService.SetStringSetting(TitleKey, string.Empty);
            this.settingsService.SetStringSetting(FirstNameKey, string.Empty);
            this.settingsService.SetStringSetting(LastNameKey, string.Empty);
            this.settingsService.SetStringSetting(PostCodeKey, string.Empty);
            this.settingsService.SetStringSetting(ClubcardNumberKey, string.Empty);
            this.settingsService.SetStringSetting(ClubcardPointsKey, string.Empty);
            this.settingsService.SetStringSetting(ClubcardValueKey, string.Empty);
            this.settingsService.SetStringSetting(CardTypeKey, string.Empty);

            this.title = string.Empty;
            this.firstName = string.Empty;
            this.surname = string.Empty;
            this.clubcardPostcode = string.Empty;
            this.clubcardNumber = string.Empty;
            this.clubcardPoints = string.Empty;
            this.clubcardValue = string.Empty;

            this.isDataAvailable = false;
        }

        /// <summary>
        /// Spaces are stripped first, then the prefixes are tested. A number whose digits begin
        /// with kTemporaryCardPrefix is Temporary. One that matches only
        /// kTemporaryOrStandardCardPrefix is Standard. A null number or any other prefix gives
        /// UnKnown.
        /// </summary>
        public static ClubCardType GetTypeOfClubCardFromNumber(string clubcardNumber)
        {
            ClubCardType clubcardType = ClubcardData.ClubCardType.UnKnown;

            //remove white spaces from entered number.
            if (clubcardNumber != null)
            {
                // Only the space character is removed; other whitespace stays and can stop a
                // prefix from matching.
                clubcardNumber = clubcardNumber.Replace(" ", String.Empty);

                // The outer test admits only the two known prefixes. Ordinal comparison keeps the
                // match independent of the current culture.
                if (clubcardNumber.StartsWith(kPrivilegedCardPrefix, StringComparison.Ordinal) || clubcardNumber.StartsWith(kTemporaryOrStandardCardPrefix, StringComparison.Ordinal))
                {
                    // Privileged is tested first. The temporary test must come before the Standard
                    // fallback, because every temporary number also carries the standard prefix.
                    if (clubcardNumber.StartsWith(kPrivilegedCardPrefix, StringComparison.Ordinal))
                    {
                        clubcardType = ClubCardType.Privileged;


                    }
                    else if (clubcardNumber.StartsWith(kTemporaryCardPrefix, StringComparison.Ordinal))
                    {
                        clubcardType = ClubCardType.Temporary;

                    }
                    else
                    {
                        clubcardType = ClubCardType.Standard;

                    }
                }
            }

            return clubcardType;

        }
    }

}
